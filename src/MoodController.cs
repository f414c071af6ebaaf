/*
 * Shows the player's mood as a sprite picked by index from indexToMoodSprites plus a text label;
 * the index must lie within the array.
 */
using UnityEngine;
using UnityEngine.UI;


public class MoodController : MonoBehaviour {

    public Sprite[] indexToMoodSprites;

    public Image moodImage;
    public Text moodText;

    // Use this for initialization
    void Start () {
		
	}

    public void ChangeMood(int newMoodSpriteID, string newMoodText)
    {
        moodImage.sprite = indexToMoodSprites[newMoodSpriteID];
        moodText.text = newMoodText;
    }


}
