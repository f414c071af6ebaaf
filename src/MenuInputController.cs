/*
 * Runs the main menu. It opens the new-game, credits and end panels, records the player, partner
 * and friend sex choices in GameState, and starts or resumes the story. New game saves the choices
 * and resets the story node to "parent"; load game restores the node id and the three choices from
 * PlayerPrefs. Both routes fade the menu music out over about one second behind a loading panel,
 * then load the "Main2" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuInputController : MonoBehaviour {

    public Button newGameButton;
    public Button loadGameButton;
    public Button creditsButton;
    public Button exitButton;

    public Button malePlayer;
    public Button femalePlayer;
    public Button maleCrush;
    public Button femaleCrush;
    public Button goButton;
    public Button backButton;
    public Button backButtonCredits;
    public Button endMenuButton;

    public GameObject backgroundimageMalePlayer;
    public GameObject backgroundimageFemalePlayer;
    public GameObject backgroundimageMaleCrush;
    public GameObject backgroundimageFemaleCrush;

    public GameObject newGamePanel;
    public GameObject creditsPanel;
    public GameObject endPanel;
    public GameObject loadingPanel;

    /// <summary>
    /// Stops repeated new-game clicks from reopening the panel until the back button clears this
    /// flag.
    /// </summary>
    private bool panelOn = false;
    public AudioSource backgroundMusic;

    // Use this for initialization
    void Start () {

        // The load button is usable only once a game has saved a story node under this key.
        if (!PlayerPrefs.HasKey("storyNode"))
        {
            loadGameButton.interactable = false;
        }

        backgroundMusic.Play();
        newGamePanel.SetActive(false);
        creditsPanel.SetActive(false);
        loadingPanel.SetActive(false);
        // GameState.endScreen decides whether the end panel greets the player on entering the
        // menu.
        if (GameState.endScreen)
        {
            endPanel.SetActive(true);
        }
        else
        {
            endPanel.SetActive(false);
        }

        // These highlights show a female player and a male crush, matching the initial GameState
        // values, where partnerSex starts as male.
        backgroundimageMalePlayer.SetActive(false);
        backgroundimageFemalePlayer.SetActive(true);
        backgroundimageMaleCrush.SetActive(true);
        backgroundimageFemaleCrush.SetActive(false);

        newGameButton.onClick.AddListener(() => {
            if (!panelOn)
            {
                newGamePanel.SetActive(true);
                panelOn = true;
            }
        });

        loadGameButton.onClick.AddListener(() => {

            StartCoroutine(FadeOutAudioLoadGame(backgroundMusic));
                 
            
        });

        creditsButton.onClick.AddListener(() => {

            creditsPanel.SetActive(true);
        });

        // Exit opens an external web page instead of closing the application.
        exitButton.onClick.AddListener(() => {

            Application.OpenURL("http://www.storyfoundation.example");
        });

        malePlayer.onClick.AddListener(() => {
            backgroundimageMalePlayer.SetActive(true);
            backgroundimageFemalePlayer.SetActive(false);
            GameState.playerSex = GameState.sex.male;
        });

        femalePlayer.onClick.AddListener(() => {
            backgroundimageMalePlayer.SetActive(false);
            backgroundimageFemalePlayer.SetActive(true);
            GameState.playerSex = GameState.sex.female;
        });

        // Choosing a crush also sets the friend to the opposite sex.
        maleCrush.onClick.AddListener(() => {
            backgroundimageMaleCrush.SetActive(true);
            backgroundimageFemaleCrush.SetActive(false);
            GameState.partnerSex = GameState.sex.male;
            GameState.friendSex = GameState.sex.female;
        });

        femaleCrush.onClick.AddListener(() => {
            backgroundimageMaleCrush.SetActive(false);
            backgroundimageFemaleCrush.SetActive(true);
            GameState.partnerSex = GameState.sex.female;
            GameState.friendSex = GameState.sex.male;
        });

        // The fade coroutine runs over the following frames, while the choices are saved right
        // away. Enum ToString stores "male" or "female", the strings the load path compares
        // against.
        goButton.onClick.AddListener(() => {

            StartCoroutine(FadeOutAudio(backgroundMusic));
            PlayerPrefs.SetString("partnerSex", GameState.partnerSex.ToString());
            PlayerPrefs.SetString("friendSex", GameState.friendSex.ToString());
            PlayerPrefs.SetString("playerSex", GameState.playerSex.ToString());

            PlayerPrefs.SetString("storyNode", "parent");
            GameState.storyNodeId = "parent";
            PlayerPrefs.Save();
        });

        backButton.onClick.AddListener(() => {
            newGamePanel.SetActive(false);
            panelOn = false;
        });

        endMenuButton.onClick.AddListener(() => {
            endPanel.SetActive(false);
        });

        backButtonCredits.onClick.AddListener(() => {
            creditsPanel.SetActive(false);
        });
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Volume falls from 1 by each frame's deltaTime. At 60 frames per second that takes about 60
    /// frames, roughly one second, before the scene loads.
    /// </summary>
    IEnumerator FadeOutAudio(AudioSource audio)
    {
        loadingPanel.SetActive(true);
        double t = 1; 
        while (t > 0)
        {
            t = t - Time.deltaTime; 
            audio.volume = (float)t;
            yield return null;
        }
        SceneManager.LoadScene("Main2");
    }

    IEnumerator FadeOutAudioLoadGame(AudioSource audio)
    {
        loadingPanel.SetActive(true);
        double t = 1;
        while (t > 0)
        {
            t = t - Time.deltaTime;
            audio.volume = (float)t;
            yield return null;
        }
        // If no save exists at this point, the scene still loads using whatever GameState already
        // holds.
        if (PlayerPrefs.HasKey("storyNode"))
        {
            GameState.storyNodeId = PlayerPrefs.GetString("storyNode");
            // Any value other than "female", including a missing key, is read as male.
            if (PlayerPrefs.GetString("playerSex").Equals("female"))
            {
                GameState.playerSex = GameState.sex.female;
            }
            else
            {
                GameState.playerSex = GameState.sex.male;
            }

            if (PlayerPrefs.GetString("friendSex").Equals("female"))
            {
                GameState.friendSex = GameState.sex.female;
            }
            else
            {
                GameState.friendSex = GameState.sex.male;
            }

            if (PlayerPrefs.GetString("partnerSex").Equals("female"))
            {
                GameState.partnerSex = GameState.sex.female;
            }
            else
            {
                GameState.partnerSex = GameState.sex.male;
            }
        }

        SceneManager.LoadScene("Main2");
    }
}
