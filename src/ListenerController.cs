/*
 * Picks the sprite for a character in a conversation from a listener name and a mood, and mirrors
 * the image according to the position field. ChangeListener lowercases the name and runs through
 * checks that each may overwrite a running index, which falls back to sprite 0. Partner sprites
 * depend on GameState.partnerSex and "cam" depends on GameState.friendSex, so those must be set
 * before the call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListenerController : MonoBehaviour {
    /// <summary>
    /// The largest index used is 26, so the array needs at least 27 sprites.
    /// </summary>
    public Sprite[] listenerSprites;

    public Image listener;
    public string position;

    // Use this for initialization
    void Start() {
        Debug.Log("START LISTENER CONTROLLER");
        listener.sprite = listenerSprites[0];
        Debug.Log("END LISTENER CONTROLLER");
    }

    public void ChangeListener(string newListener, string mood)
    {
        // Only the name is lowercased. Mood is compared exactly as given, so "Happy" matches
        // nothing and leaves index 0.
        newListener = newListener.ToLower();
        // A known listener with an unlisted mood also keeps this 0, e.g. "dad" with "sad".
        int index = 0;
        if (newListener.Equals("dad"))
        {
            if (mood.Equals("happy"))
            {
                index = 1;
            }
            if (mood.Equals("worried"))
            {
                index = 21;
            }

        }

        if (newListener.Equals("mom"))
        {
            if (mood.Equals("happy"))
            {
                index = 4;
            }
            if (mood.Equals("worried"))
            {
                index = 10;
            }
        }

        if (newListener.Equals("carol"))
        {
            if (mood.Equals("sad"))
            {
                index = 8;
            }

            if (mood.Equals("happy"))
            {
                index = 6;
            }
            if (mood.Equals("tomato"))
            {
                index = 9;
            }
        }

        if (newListener.Equals("partner"))
        {
            if (GameState.partnerSex.Equals(GameState.sex.female))
            {
                if (mood.Equals("happy"))
                {
                    index = 2;
                }

                if (mood.Equals("angry"))
                {
                    index = 15;
                }

                if (mood.Equals("cry"))
                {
                    index = 16;
                }

                if (mood.Equals("sad"))
                {
                    index = 17;
                }

                if (mood.Equals("romantic"))
                {
                    index = 18;
                }

				// For a female partner, "meh" reuses sprite 17, the same as "sad"; the male
				// partner has a separate sprite, 19.
				if (mood.Equals("meh"))
				{
					index = 17;
				}

				if (mood.Equals("sorry"))
				{
					index = 22;
				}
            }
            if (GameState.partnerSex.Equals(GameState.sex.male))
            {
                if (mood.Equals("happy"))
                {
                    index = 5;
                }

                if (mood.Equals("angry"))
                {
                    index = 11;
                }

                if (mood.Equals("cry"))
                {
                    index = 12;
                }

                if (mood.Equals("sad"))
                {
                    index = 13;
                }
                if (mood.Equals("romantic"))
                {
                    index = 14;
                }
				if (mood.Equals("meh"))
				{
					index = 19;
				}
				if (mood.Equals("sorry"))
				{
					index = 23;
				}
            }
        }


        // "friend" and "jojo" share the same sprites.
        if (newListener.Equals("friend") || newListener.Equals("jojo"))
        {
            if (mood.Equals("happy"))
            {
                index = 3;
            }
            if (mood.Equals("worried"))
            {
                index = 20;
            }
        }


        if (newListener.Equals("teacher"))
        {
            if (mood.Equals("happy"))
            {
                index = 24;
            }   
        }

		if (newListener.Equals("toby"))
		{
			if (mood.Equals("happy"))
			{
				index = 25;
			}   
		}
		if (newListener.Equals("cynthia"))
		{
			if (mood.Equals("happy"))
			{
				index = 26;
			}   
		}

        // Mood is ignored here. A female friendSex gives sprite 2 and a male one gives 5, the same
        // sprites as a happy partner of that sex.
        if (newListener.Equals("cam"))
        {
            if (GameState.friendSex.Equals(GameState.sex.female))
            {
                index = 2;
            }
            else
            {
                index = 5;
            }
        }

        // The phone uses sprite 7 whatever the mood.
        if (newListener.Equals("phone"))
        {
            index = 7;
        }


        listener.sprite = listenerSprites[index];

        // An x scale of -1 flips the image horizontally. Any position other than "left" or "right"
        // leaves the scale unchanged.
        if (position.Equals("left"))
        {
            transform.localScale = new Vector2(-1, transform.localScale.y);
        }

        if (position.Equals("right"))
        {
            transform.localScale = new Vector2(1, transform.localScale.y);
        }
    }
}
