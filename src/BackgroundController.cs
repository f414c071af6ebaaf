/*
 * Swaps the scene's full-screen background sprite, and an optional heading, when the story moves
 * to a new location. ChangeLocation turns a location name into an index into indexToBackground.
 * The bedroom sprite also depends on GameState.playerSex. Episode markers reuse one backdrop and
 * write their heading into title.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundController :  MonoBehaviour {

    /// <summary>
    /// Sprites are indexed by the numbers chosen in ChangeLocation. The highest index used is 20,
    /// so the array needs at least 21 entries or the final assignment in ChangeLocation throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Sprite[] indexToBackground;

    public Image background;
    public Text title;

    void Start() {
        Debug.Log("START BACKGROUND CONTROLLER");
        // The first sprite stays on screen until the first ChangeLocation call.
        background.sprite = indexToBackground[0];
        Debug.Log("END BACKGROUND CONTROLLER");
		title.text = string.Empty;
    }

    public void ChangeLocation(string newLocation)
    {
		// Clearing the heading first means only the episode and ending names leave one visible;
		// every other location wipes the previous heading.
		title.text = string.Empty;
		Debug.Log ("new location: " + newLocation);
        // Names that match none of the checks below fall back to this index 1.
        int index = 1;

		// The checks are not exclusive and all of them run, so a later match overwrites an earlier
		// one: "livingroom" matches twice and ends at 7, not 1. A null name throws at this first
		// Equals call.
		if (newLocation.Equals ("bedroom")) {
			if (GameState.playerSex.Equals(GameState.sex.female))
				index = 0;
			else
				index = 13;
		}

		if (newLocation.Equals ("livingroom")) {
			index = 1;
		}

		if (newLocation.Equals ("kitchen")) {
			index = 2;
		}

		if (newLocation.Equals ("cafe")) {
			index = 3;
		}

		if (newLocation.Equals ("blackscreen")) {
			index = 4;
		}

		if (newLocation.Equals ("channels")) {
			index = 5;
		}

		if (newLocation.Equals ("channels2")) {
			index = 18;
		}

		if (newLocation.Equals ("park")) {
			index = 6;
		}

		if (newLocation.Equals ("park2")) {
			index = 16;
		}

		if (newLocation.Equals ("party")) {
			index = 17;
		}

		if (newLocation.Equals ("livingroom")) {
			index = 7;
		}

		if (newLocation.Equals ("doorhouse")) {
			index = 8;
		}

		if (newLocation.Equals ("camshouse")) {
			index = 9;
		}

		if (newLocation.Equals ("jojoshouse")) {
			index = 10;
		}

		if (newLocation.Equals ("mickeysdoor")) {
			index = 11;
		}

		if (newLocation.Equals ("restaurant")) {
			index = 12;
		}

		if (newLocation.Equals ("schoolentrance2")) {
			index = 19;
		}

		if (newLocation.Equals ("sistersroom")) {
			index = 14;
		}

		if (newLocation.Equals ("classroom")) {
			index = 20;
		}

		// Screen and episode markers all share sprite 4; only the episode and "theend" cases also
		// set a heading.
		if (newLocation.Equals ("screen1")) {
			index = 4;
		}

		if (newLocation.Equals ("screen2")) {
			index = 4;
		}

		if (newLocation.Equals ("screen3")) {
			index = 4;
		}

		if (newLocation.Equals ("screen4")) {
			index = 4;
		}

		if (newLocation.Equals ("episode1")) {
			index = 4;
			title.text = "EPISODE I";
		}

		if (newLocation.Equals ("episode2")) {
			index = 4;
			title.text = "EPISODE II";
		}

		if (newLocation.Equals ("episode3")) {
			index = 4;
			title.text = "EPISODE III";
		}

		if (newLocation.Equals ("episode4")) {
			index = 4;
			title.text = "EPISODE IV";
		}

		if (newLocation.Equals ("episode5")) {
			index = 4;
			title.text = "EPISODE V";
		}

		if (newLocation.Equals ("theend")) {
			index = 4;
			title.text = "THE END";
		}

		if (newLocation.Equals ("final")) {
			index = 15;
		}
			
        background.sprite = indexToBackground[index];
    }
}
