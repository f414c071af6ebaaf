/*
 * Holds the game's shared progress as static fields, so every scene reads and writes the same
 * values. These cover player, partner and friend sex, location, time, mood, the current story node
 * and four stat scores. The increase helpers cap each score at 100 and the decrease helpers floor
 * it at 0. Only the two sound preferences go to PlayerPrefs here: Start reads them back, and their
 * setters persist each change at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameState : MonoBehaviour {

    public enum sex
    {
        male,
        female
    };

    /// <summary>
    /// These defaults apply until the menu sets the choices. partnerSex has no initializer, so it
    /// starts as male, the enum's first value.
    /// </summary>
    public static sex playerSex = sex.female;
    public static sex partnerSex;
    public static sex friendSex = sex.female;

    public static bool endScreen;

	public static int playerLocation;
    public static int day = 1;
    public static int hour = 10;
    public static string mood = "Happy";
    public static string favouritesubject = "English literature";

    public static int health;
    public static int familyAndFriends;
    public static int school;
    public static int partner;
    public static bool nopartner = true;
    /// <summary>
    /// Id of the current story node. It is reset to "parent" for a new game and replaced from
    /// PlayerPrefs when a game is loaded.
    /// </summary>
    public static string storyNodeId = "parent";
    private static bool talkingSoundOn = true;
    private static bool backgroundMusicOn = true;

    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(this);

        // Preferences are stored as the strings bool.ToString produces, "True" or "False", which
        // bool.Parse reads back. Without a saved key, the field keeps its default of true.
        if(PlayerPrefs.HasKey("talkingSoundOn"))
        {
            talkingSoundOn = bool.Parse(PlayerPrefs.GetString("talkingSoundOn"));
        }
        if (PlayerPrefs.HasKey("backgroundMusicOn"))
        {
            backgroundMusicOn = bool.Parse(PlayerPrefs.GetString("backgroundMusicOn"));
        }
    }

    public static int getPlayerLocation()
    {
        return playerLocation;
    }

    public static string getPlayerMood()
    {
        return mood;
    }

    public static void setPlayerMood(string value)
    {
        mood = value;
    }

    public static int getStateHealth()
    {
        return health;
    }

    public static int getStateFamilyAndFriends()
    {
        return familyAndFriends;
    }

    public static int getStateSchool()
    {
        return school;
    }

    public static int getStatePartner()
    {
        return partner;
    }

    /// <summary>
    /// The setters store the value as given, with no clamping.
    /// </summary>
    public static void setStateHealth(int value)
    {
        health = value;
    }

    public static void setStateFamilyAndFriends(int value)
    {
        familyAndFriends = value;
    }

    public static void setStateSchool(int value)
    {
        school = value;
    }

    public static void setStatePartner(int value)
    {
        partner = value;
    }

   

    // MÉTODOS PARA INCREMENTAR O VALOR DOS ESTADOS	
    public static void IncreaseStateHealth(int value)
    {
        // Only the upper bound is enforced: health 95 increased by 10 becomes 105 and is capped to
        // 100.
        health = health + value;
        if (health >= 100)
        {
            health = 100;
        }
    }

    public static void IncreaseStateFamilyAndFriends(int value)
    {
        familyAndFriends = familyAndFriends + value;
        if (familyAndFriends >= 100)
        {
            familyAndFriends = 100;
        }
    }

    public static void IncreaseStateSchool(int value)
    {
        school = school + value;
        if (school >= 100)
        {
            school = 100;
        }
    }

    public static void IncreaseStatePartner(int value)
    {
        partner = partner + value;
        if (partner >= 100)
        {
            partner = 100;
        }
    }

    // MÉTODOS PARA DIMINUIR O VALOR DOS ESTADOS	
    public static void DecreaseStateHealth(int value)
    {
        // Only the lower bound is enforced: health 5 decreased by 10 becomes -5 and is floored to
        // 0.
        health = health - value;
        if (health <= 0)
        {
            health = 0;
        }
    }

    public static void DecreaseStateFamilyAndFriends(int value)
    {
        familyAndFriends = familyAndFriends - value;
        if (familyAndFriends <= 0)
        {
            familyAndFriends = 0;
        }
    }

    public static void DecreaseStateSchool(int value)
    {
        school = school - value;
        if (school <= 0)
        {
            school = 0;
        }
    }

    public static void DecreaseStatePartner(int value)
    {
        partner = partner - value;
        if (partner <= 0)
        {
            partner = 0;
        }
    }

    /// <summary>
    /// Saves immediately, so the choice survives a restart and Start picks it up next time.
    /// </summary>
    public static void SetTalkingSoundOn(bool value)
    {
        talkingSoundOn = value;
        PlayerPrefs.SetString("talkingSoundOn", talkingSoundOn.ToString());
        PlayerPrefs.Save();
    }

    public static void SetBackgroundMusicOn(bool value)
    {
        backgroundMusicOn = value;
        PlayerPrefs.SetString("backgroundMusicOn", backgroundMusicOn.ToString());
        PlayerPrefs.Save();
    }

    public static bool GetTalkingSoundOn()
    {
        return talkingSoundOn;
    }

    public static bool GetBackgroundMusicOn()
    {
        return backgroundMusicOn;
    }
}
