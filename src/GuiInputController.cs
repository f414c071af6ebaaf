/*
 * Wires the in-game UI to StoryController. The four option buttons pass their index to
 * OptionClicked, and a click or tap elsewhere advances the dialogue through NextLine in Update. An
 * options panel holds save, the two sound toggles and a return to the menu; while it is open,
 * savedProgressPanelActive blocks advancing. Sound preferences are read from GameState in Start,
 * copied into StoryController fields and the button labels, and written back to GameState on every
 * toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GuiInputController : MonoBehaviour {
    public Button closeMapButton;

    public Button phoneButton;
    public Button livingroomButton;
    public Button schoolyardButton;


    public Button option1Button;
    public Button option2Button;
    public Button option3Button;
    public Button option4Button;

    public Button optionsButton;

    public ButtonSoundController optionsButtonController;

    public Button okButton;

    public GameObject progressSavedText;
    public Button saveButton;

    public Button talkingSoundButton;
    /// <summary>
    /// Local copies of the GameState sound flags. Each toggle handler flips its flag, then pushes
    /// the result to both StoryController and GameState.
    /// </summary>
    private bool talkingSoundOn = true;
    public Button backgroundMusicButton;
    private bool backgroundMusicOn = true;

    public Button mainMenuButton;

    /// <summary>
    /// True while the options panel is open; Update skips NextLine while it is set.
    /// </summary>
    bool savedProgressPanelActive = false;
    public GameObject savedProgressPanel;

    public StoryController storyController;

    // Use this for initialization
    void Start () {

        talkingSoundOn = GameState.GetTalkingSoundOn();
        backgroundMusicOn = GameState.GetBackgroundMusicOn();

        // Applies the stored music choice before any toggling, so the label and playback match
        // what was saved.
        if (backgroundMusicOn)
        {
            backgroundMusicButton.GetComponentInChildren<Text>().text = "ON";
            storyController.PlayBackgroundMusic();
        }
        else
        {
            backgroundMusicButton.GetComponentInChildren<Text>().text = "OFF";
            storyController.PauseBackgroundMusic();
        }
        storyController.backgroundMusicOn = backgroundMusicOn;

        if (talkingSoundOn)
        {
            talkingSoundButton.GetComponentInChildren<Text>().text = "ON";

        }
        else
        {
            talkingSoundButton.GetComponentInChildren<Text>().text = "OFF";
        }
        storyController.talkingSoundOn = talkingSoundOn;
        progressSavedText.SetActive(false);
        Debug.Log("START GUI INPUT CONTROLLER");
        savedProgressPanel.SetActive(false);

        // The buttons map to zero-based option indices 0 to 3.
        option1Button.onClick.AddListener(() => { storyController.OptionClicked(0); });
        option2Button.onClick.AddListener(() => { storyController.OptionClicked(1); });
        option3Button.onClick.AddListener(() => { storyController.OptionClicked(2); });
        option4Button.onClick.AddListener(() => { storyController.OptionClicked(3); });

        optionsButton.onClick.AddListener(() => {
            savedProgressPanel.SetActive(true);
            savedProgressPanelActive = true;
            progressSavedText.SetActive(false);
        });


        saveButton.onClick.AddListener(() => {
            // Saves only the current story node id, under the "storyNode" key. The menu checks
            // that key to enable loading and reads it back when a game is loaded.
            PlayerPrefs.SetString("storyNode", storyController.GetStoryNodeID());
            PlayerPrefs.Save();
            progressSavedText.SetActive(true);
        });

        talkingSoundButton.onClick.AddListener(() =>
        {
            if (talkingSoundOn)
            {
                talkingSoundOn = false;
                talkingSoundButton.GetComponentInChildren<Text>().text = "OFF";
            }
            else
            {
                talkingSoundOn = true;
                talkingSoundButton.GetComponentInChildren<Text>().text = "ON";

            }
            storyController.talkingSoundOn = talkingSoundOn;
            GameState.SetTalkingSoundOn(talkingSoundOn);

        });

        backgroundMusicButton.onClick.AddListener(() =>
        {
            if (backgroundMusicOn)
            {
                backgroundMusicOn = false;
                backgroundMusicButton.GetComponentInChildren<Text>().text = "OFF";
                storyController.PauseBackgroundMusic();

            }
            else
            {
                backgroundMusicOn = true;
                backgroundMusicButton.GetComponentInChildren<Text>().text = "ON";
                storyController.PlayBackgroundMusic();
            }
            storyController.backgroundMusicOn = backgroundMusicOn;
            GameState.SetBackgroundMusicOn(backgroundMusicOn);
        });

        okButton.onClick.AddListener(() => {
            savedProgressPanel.SetActive(false);
            savedProgressPanelActive = false;
        });

        mainMenuButton.onClick.AddListener(() => {
            SceneManager.LoadScene("Menu");
        });
    }
	
	// Update is called once per frame
	void Update () {

        // The outer check guarantees that a touch exists whenever GetTouch(0) is evaluated,
        // because that call is reached only when Fire1 was not pressed.
        if (Input.touches.Length > 0 || Input.GetButtonDown("Fire1"))
        {
            // The hover check keeps a click on the options button from also calling NextLine.
            if ((Input.GetButtonDown("Fire1") || Input.GetTouch(0).Equals(TouchPhase.Ended))  && (!optionsButtonController.getMouseOver()))
            {
                if (!savedProgressPanelActive)
                {
                    storyController.NextLine();
                }
            }
        }
    }
}
