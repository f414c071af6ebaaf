/*
 * Runs a click-driven dialogue scene as a per-frame state machine. Update waits for Story to be
 * ready, then loads the current story node's location, characters, dialogue lines and options, and
 * shows the first line. Each later call to NextLine either finishes the typing animation or moves
 * to the next line. At the last line, a further click shows the option buttons or follows the
 * node's non-option link. OptionClicked picks the next dialogue node or story node, or loads the
 * Menu scene at the end, and NextNode applies that node's effects and sends the state back to 5.
 * The fields storyNodeID and dialogueNodeID choose what every Story lookup returns, and running
 * fade coroutines hold the state machine and clicks through the shared fadePlaying flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StoryController : MonoBehaviour 
{
	#region Declaring our GameObjects
	/// <summary>
	/// Scene references used directly by Start and later methods with no null checks, so each must
	/// be set before the scene runs.
	/// </summary>
	public Camera camera;
	public GameObject dialoguePanel;
	public Text characterNameText;
	public Text storyText;
	public Text option1, option2, option3, option4;
	public GameObject option1Button, option2Button, option3Button, option4Button;
	#endregion

	#region Declaring our Arrays
	/// <summary>
	/// Parallel arrays rebuilt by ParseDialogue, one entry per line of the dialogue node and all of
	/// the same length, indexed by actualTextLineID.
	/// </summary>
	string[] dialogueTextLines;
	string[] lineCharacters;
	string[] lineMoods;
	/// <summary>
	/// Four option slots filled by ParseOptions; a null slot means Story returned no option at that
	/// index.
	/// </summary>
	string[] options;
	/// <summary>
	/// While true, NextLine ignores clicks so the shown option buttons cannot be skipped;
	/// OptionClicked clears it.
	/// </summary>
	bool awaitingOptionSelection = false;
	/// <summary>
	/// Set when the last line of a node has been shown, so that the next click shows the options
	/// instead of moving the index past the end of the arrays.
	/// </summary>
	bool clickedBeforeChangingNode = false;
	#endregion

	#region Declaring our Game Controllers and Character Names (Used for checking if they should change mood)
	public BackgroundController backgroundController;
	public ListenerController listenerController1, listenerController2, listenerController3;
	/// <summary>
	/// Names placed in each listener slot, or the string "null" when the slot is empty; NextLine
	/// matches them against the lowercased speaker name.
	/// </summary>
	string characterInListener1, characterInListener2, characterInListener3;
	#endregion

	#region Declaring our Listener Objects, for setting active when there are more than 1, and the table in the cafe, which only appears when seated at a table
	/// <summary>
	/// Listener objects are shown by UpdateCharacters when their slot is filled and hidden only by
	/// OptionClicked when the story node changes.
	/// </summary>
	public GameObject listenerObject1, listenerObject2, listenerObject3;
	public GameObject cafeTable, restaurantTable;
	#endregion

	#region Declaring some variables / strings for various purposes.
	private string actualLocation = "room";
	/// <summary>
	/// Replaced by GameState.storyNodeId on the first frame of state 6.
	/// </summary>
	private string storyNodeID = "episode1_intro";
	private string dialogueNodeID = "parent";
	/// <summary>
	/// Starts at -1 so the first increment in NextLine lands on index 0.
	/// </summary>
	private int actualTextLineID = -1;
	/// <summary>
	/// Full text of the line on screen; AnimateText types it out, and NextLine compares the next
	/// line against it to decide whether to retype.
	/// </summary>
	private string currentLineText = string.Empty;
	private bool endOfGame = false;
	/// <summary>
	/// State 5 reloads node data only while this is true; the "fade" effect sets it false until
	/// FadeGameCanvas has faded the canvas out.
	/// </summary>
	private bool updateGameCanvas = true;
	private bool lineAlreadyPlayed = false;
	string[] effectQueue;
	/// <summary>
	/// State flow: 6 waits for Story, 5 loads the node, 3 resets the timer, 0 waits on it, 1 waits
	/// for fades, 2 shows the first line, and 4 idles for clicks.
	/// </summary>
	int state = 6;
	/// <summary>
	/// Both start true and are set false for good by certain nodes in ParseDialogue; together they
	/// choose the "_extra" variants of some discussion nodes.
	/// </summary>
	bool sisterbirthday = true;
	bool party = true;
	#endregion

	#region Declaring our FX
	public Animator backgroundAnimator;
	public CanvasGroup gameCanvas, characterCanvas1, characterCanvas2, characterCanvas3;
	/// <summary>
	/// True while any fade coroutine runs; it blocks state 1 and every NextLine call.
	/// </summary>
	bool fadePlaying = false;
	private bool doTheWiggle = false;
	/// <summary>
	/// Reset to 0 in state 3 and only grows, so the check in state 0 passes on its first frame.
	/// </summary>
	private float timeSinceEnteredState;
	/// <summary>
	/// Makes sure the start node is copied from GameState only once.
	/// </summary>
	private bool loadedGame = false;
	#endregion

	#region Declaring our Screen GameObjects and Audio Sources
	public GameObject screen1, screen2, screen3, screen4;
	/// <summary>
	/// The ambience sources are paused together by PauseAllBackgroundSounds, so only the one chosen
	/// for the current location plays.
	/// </summary>
	public AudioSource speakingSound, outdoorSound, restaurantSound, childrenSound, pianoSound;
	public AudioSource backgroundLoop, tenseBackgroundLoop, partyMusic;
	#endregion
	/// <summary>
	/// talkingSoundOn gates the typing sound in AnimateText, and backgroundMusicOn gates all
	/// location audio in UpdateStoryRoom.
	/// </summary>
	public bool talkingSoundOn = true;
	public bool backgroundMusicOn = true;

	#region Text Animation Variables
	/// <summary>
	/// Seconds between typed characters: 0.02 gives 50 characters a second, so a 100-character line
	/// takes 101 waits, about 2.02 seconds.
	/// </summary>
	private float currentTextVelocity = 0.02f;
	private bool textIsPlayingAnimation = false;
	#endregion

	/// <summary>
	/// Puts the scene into a blank, silent state: screens, listeners, tables and buttons hidden,
	/// audio stopped, and the canvas at alpha 0 until a fade-in effect raises it.
	/// </summary>
	void Start ()
	{
		#region Sets all our screens off on start up.
		screen1.SetActive(false);
		screen2.SetActive(false);
		screen3.SetActive(false);
		screen4.SetActive(false);
		#endregion
		#region Pauses our background and speaking sounds, sets our background music off, and sets our last line of audio off
		PauseAllBackgroundSounds();
		speakingSound.Stop();
		PauseBackgroundMusic();
		backgroundLoop.Stop();
		#endregion
		#region Ensures the depending dialogue panel is on at start up (used for ending)
		dialoguePanel.SetActive(true);
		#endregion
		#region Sets our listener objects off by default (they're activated after their text fields contain something), and sets the cafe table and restaurant table off initially
		listenerObject1.SetActive(false);
		listenerObject2.SetActive(false);
		listenerObject3.SetActive(false);
		cafeTable.SetActive(false);
		restaurantTable.SetActive(false);
		#endregion
		#region Enables the background animator and makes the main canvas sit at 0 alpha until we wipe our GameState data (if need be), begin parsing nodes and then fade in our gamecanvas
		backgroundAnimator.enabled = true;
		gameCanvas.alpha = 0;
		textIsPlayingAnimation = false;
		option1Button.SetActive(false);
		option2Button.SetActive(false);
		option3Button.SetActive(false);
		option4Button.SetActive(false);

		state = 6;
		#endregion
	}

	#region Declaring our state management. The state kind of acts as a gatekeeper for logic for a specific task.
	void Update () 
	{
		switch (state) 
		{
		case 6: //Used to determine if the story has been parsed and is ready.
			// ParseEffects below runs on every frame spent in this state, so the start node's
			// effects, such as a fade-in, are already under way when the node first loads.
			if(Story.IsReady())
				state = 5;

			ParseEffects();

			if(!loadedGame)
			{
				// Lets GameState choose the start node in place of the default "episode1_intro".
				storyNodeID = GameState.storyNodeId;

				loadedGame = true;
			}
			break;
		case 0: //Enters the state before making a decision as to where to go next.
			timeSinceEnteredState += Time.deltaTime;
			if (timeSinceEnteredState >= 0)
				state = 1;
			break;
		case 5: //Load data from the Story Script and begin parsing the nodes, mapping the dialogue to their arrays.
			// While a "fade" effect is fading out, this waits; FadeGameCanvas then sets
			// updateGameCanvas and state 5 itself, so the node swaps while the screen is dark.
			if(updateGameCanvas)
			{
				// The order matters: location and characters use the incoming storyNodeID,
				// ParseDialogue may then append "_extra" to it, and ParseOptions reads options
				// from the possibly renamed node.
				UpdateStoryRoom();
				UpdateCharacters();
				ParseDialogue();
				ParseOptions();

				state = 3;
			}
			break;
		case 1: //Checks if there's any fade animations playing first of all, and if not goes to state 2, which wiggles the screen, if there's the tag in the dialogue's effect.
			if(!fadePlaying)
				state = 2;
			break;
		case 2: //Prepare to go to the next dialogue line
			// A pending wiggle is deferred to here so that it plays after any fade has ended.
			if(doTheWiggle)
				WiggleView();
			
			// Shows the node's first line automatically; later lines come from further calls to
			// the public NextLine.
			NextLine ();

			state = 4;
			break;
		case 3: //We've parsed everything, let's reset timeSinceEnteredState and go next.
			timeSinceEnteredState = 0;
			state = 0;
			break;
		// Only NextNode or FadeGameCanvas move the state out of here.
		case 4: //We're waiting for the dialogue line to be clicked :)
			break;
		}		
	}
	#endregion

	#region Call the NextNode, aborting any animations (typing text) and hiding the option buttons.
	/// <summary>
	/// Called by OptionClicked after it has changed dialogueNodeID and possibly storyNodeID.
	/// Effects are parsed before the state returns to 5 so that a "fade" effect can clear
	/// updateGameCanvas in time to hold the reload.
	/// </summary>
	public void NextNode()
	{
		textIsPlayingAnimation = false;

		option1Button.SetActive(false);
		option2Button.SetActive(false);
		option3Button.SetActive(false);
		option4Button.SetActive(false);

		ParseEffects ();
		//Start at state five again, as we have (probably) changed nodes.  We also parse the effects node here.
		state = 5;
	}
	#endregion
	public string GetStoryNodeID()
	{
		return storyNodeID;
	}
	#region Wiggle the background view
	/// <summary>
	/// Plays the wiggle animation state directly and clears the request, so one "wiggle" effect
	/// causes one wiggle.
	/// </summary>
	private void WiggleView() 
	{
		backgroundAnimator.Play ("BackgroundWiggle");
		backgroundAnimator.SetBool ("wiggle", false);
		doTheWiggle = false;
	}
	#endregion

	#region Some sound utilies, made to pause all background sounds to ensure no chatter / overlapping music.
	private void PauseAllBackgroundSounds()
	{
		outdoorSound.Pause ();
		restaurantSound.Pause ();
		childrenSound.Pause ();
		pianoSound.Pause ();
		partyMusic.Pause ();
	}

	/// <summary>
	/// Any story node whose id contains "discussions" gets the tense loop; every other node gets
	/// the regular loop, and the loop not chosen is paused.
	/// </summary>
	public void PlayBackgroundMusic() //If the storynodeID is a discussion node then play that instead.  Otherwise, default to the background loop.
	{
		if(storyNodeID.Contains ("discussions"))
		{
			backgroundLoop.Pause ();
			tenseBackgroundLoop.Play ();
		}
		else
		{
			backgroundLoop.Play ();
			tenseBackgroundLoop.Pause ();
			Debug.Log ("Called");
		}
	}

	public void PauseBackgroundMusic()
	{
		backgroundLoop.Pause ();
		tenseBackgroundLoop.Pause ();
	}

	/// <summary>
	/// Lets UpdateStoryRoom avoid restarting a music loop that is already playing.
	/// </summary>
	private bool IsBackgroundMusicPlaying()
	{
		return backgroundLoop.isPlaying || tenseBackgroundLoop.isPlaying;
	}
	#endregion

	#region Update the story room and call its relevant audio clips to be playing / used
	/// <summary>
	/// Each node first clears the screens and the restaurant table, so only the current location's
	/// props show. Sound is handled only when backgroundMusicOn is set, but the background
	/// controller is told the location either way.
	/// </summary>
	private void UpdateStoryRoom()
	{
		restaurantTable.SetActive (false);
		actualLocation = Story.GetLocationForStoryNode(storyNodeID);

		screen1.SetActive (false);
		screen2.SetActive (false);
		screen3.SetActive (false);
		screen4.SetActive (false);
		#region Activates the backgroundmusic and locationObjects in terms of sound.  Checks to see if they're already on for sound optimizations, and checks the actual location in game too.
		if(backgroundMusicOn)
		{
			PauseAllBackgroundSounds ();
			if (!IsBackgroundMusicPlaying()) 
				PlayBackgroundMusic ();
			
			#region Active our computer screens when we hit the right spot
			// The "screen1" location turns on the screen2 object and "screen2" turns on screen1,
			// while screen3 and screen4 match by name.
			if (actualLocation.Equals ("screen1")) 
				screen2.SetActive (true);

			if (actualLocation.Equals ("screen2")) 
				screen1.SetActive (true);
			
			if (actualLocation.Equals ("screen3")) 
				screen3.SetActive (true);
			
			if (actualLocation.Equals ("screen4")) 
				screen4.SetActive (true);
			#endregion
			// Outdoor ambience is started only if it is not already playing, so it carries on
			// unbroken between outdoor nodes.
			if (actualLocation.Equals ("channels") || actualLocation.Equals ("channels2") || actualLocation.Equals ("park") || actualLocation.Equals ("park2") || actualLocation.Equals ("schoolentrance") || actualLocation.Equals ("schoolentrance2") || actualLocation.Equals ("doorhouse") || actualLocation.Equals ("mickeysdoor"))
			{
				if(!outdoorSound.isPlaying)
					outdoorSound.Play ();
			}else if (actualLocation.Equals ("restaurant")) 
			{
				// Restaurant and party locations pause the music loop so that their own sounds
				// play alone.
				PauseBackgroundMusic ();
				restaurantSound.Play ();
				pianoSound.Play ();
				restaurantTable.SetActive (true);
			}else if (actualLocation.Equals ("cafe"))
			{
				childrenSound.Play ();
			}else if (actualLocation.Equals ("party")) 
			{
				PauseBackgroundMusic ();
				partyMusic.Play ();
			}

			#region Handles the storynodeIDs that aren't locations, if they're a discussion scene for the game, they need to have their background music replaced.
			// For the episode4 node, whose id lacks "discussions", this plays the regular loop and
			// pauses the tense one, resuming music after a restaurant or party location paused it.
			if(storyNodeID.Contains("discussions") || storyNodeID.Equals("episode4_followingday_mickeyangry_2"))
			{
				PlayBackgroundMusic ();
			}
			#endregion
		}
		#endregion

		backgroundController.ChangeLocation (actualLocation);
	}

	#region Update all our characters, check how many there should be in the dialogue's characterList, and change their moods
	/// <summary>
	/// Reads comma-separated character and mood lists for the node and fills up to three listener
	/// slots, with the mood taken from the same index. For example, "mom,dad" with "happy,sad"
	/// gives slot 1 mom/happy and slot 2 dad/sad, and slot 3 keeps the name "null" while its object
	/// keeps its previous active state. Names past the third are ignored.
	/// </summary>
	private void UpdateCharacters()
	{
		characterInListener1 = "null";
		characterInListener2 = "null";
		characterInListener3 = "null";

		string characterList = Story.GetCharactersForStoryNode (storyNodeID);
		string characterMoodsList = Story.GetInitialCharacterMoodsForStoryNode (storyNodeID);

		if(characterList != null && !characterList.Equals("null"))
		{
			// The moods list must have at least as many entries as the characters list, since both
			// are indexed together below.
			string[] characterArray = characterList.Split (","[0]);
			string[] characterMoodArray = characterMoodsList.Split (","[0]);

			#region Sets up each listener up accordingly if there's a listener in that character position
			if (characterArray.Length > 0) 
			{
				listenerController1.ChangeListener (characterArray[0], characterMoodArray[0]);
				characterInListener1 = characterArray [0];
				listenerObject1.SetActive (true);
			}
			if (characterArray.Length > 1) 
			{
				listenerController2.ChangeListener (characterArray[1], characterMoodArray[1]);
				characterInListener2 = characterArray [1];
				listenerObject2.SetActive (true);
			}
			if (characterArray.Length > 2) 
			{
				listenerController3.ChangeListener (characterArray[2], characterMoodArray[2]);
				characterInListener3 = characterArray [2];
				listenerObject3.SetActive (true);
			}
			#endregion
		}
	}
	#endregion
	#endregion

	#region Parse our FX callers and our Executer, the executer does our FX dependent on what we entered in the script
	/// <summary>
	/// Reads the comma-separated effect names of the current dialogue node; null, the string "null"
	/// or an empty list means no effects, and the reload may proceed.
	/// </summary>
	private void ParseEffects()
	{
		string effectList = Story.GetEffectsForDialogueNode (storyNodeID, dialogueNodeID);

		if(effectList != null && !effectList.Equals("null") && !effectList.Equals(string.Empty))
		{
			effectQueue = effectList.Split (","[0]);
			ExecuteEffects();
		}else //If there are no effects, just update the canvas
		{
			updateGameCanvas = true;
		}
	}

	/// <summary>
	/// Unknown effect names match no branch and are ignored. Each entry sets updateGameCanvas to
	/// true before its own check, so the flag ends false only when "fade" is the last entry:
	/// "wiggle,fade" holds the reload, while "fade,wiggle" does not.
	/// </summary>
	private void ExecuteEffects()
	{
		for(int i=0;i<effectQueue.Length;i++)
		{
			#region For every effect in our dialogue's effects if any, run their FX.
			updateGameCanvas = true;

			if(effectQueue[i].Equals("fadeout"))
			{
				StartCoroutine (FadeGameCanvasOut (gameCanvas));
				fadePlaying = true;
			}

			if(effectQueue[i].Equals("fadein"))
			{
				StartCoroutine (FadeGameCanvasIn (gameCanvas));
				fadePlaying = true;
			}

			if(effectQueue[i].Equals("fadeincharacters"))
			{
				// Character canvases start from zero so that the three fade-ins always run their
				// full length.
				characterCanvas1.alpha = 0;
				characterCanvas2.alpha = 0;
				characterCanvas3.alpha = 0;

				StartCoroutine (FadeGameCanvasIn (characterCanvas1));
				StartCoroutine (FadeGameCanvasIn (characterCanvas2));
				StartCoroutine (FadeGameCanvasIn (characterCanvas3));
				fadePlaying = true;
			}

			// Fades out, reloads the node while dark, then fades back in; see FadeGameCanvas.
			if(effectQueue[i].Equals("fade"))
			{
				StartCoroutine (FadeGameCanvas (gameCanvas));
				fadePlaying = true;
				updateGameCanvas = false;
			}

			if (effectQueue [i].Equals ("wiggle")) 
			{
				doTheWiggle = true;
			}
			#endregion
		}
	}

	/// <summary>
	/// Lowers alpha by 0.02 each frame, so going from 1 to 0 takes about 50 frames. When it ends it
	/// clears the one shared fadePlaying flag.
	/// </summary>
	IEnumerator FadeGameCanvasOut (CanvasGroup canvasGroup)
	{
		//Loop while the canvasGroup is greater than target
		while(canvasGroup.alpha > 0.0f)
		{
			canvasGroup.alpha -= 0.02f;
			yield return null;
		}

		fadePlaying = false;

		yield return null;
	}

	/// <summary>
	/// Raises alpha by 0.02 each frame until it reaches 1, then clears the shared fadePlaying flag.
	/// </summary>
	IEnumerator FadeGameCanvasIn (CanvasGroup canvasGroup)
	{
		//Loop while the canvasGroup is lower than target
		while(canvasGroup.alpha < 1.0f)
		{
			canvasGroup.alpha += 0.02f;
			yield return null;
		}

		fadePlaying = false;

		yield return null;
	}

	/// <summary>
	/// After the fade-out, it sets state 5 with updateGameCanvas true, so the next Update loads the
	/// new node while alpha is 0. fadePlaying stays true through the reload until the fade-in
	/// started below ends, which keeps state 1 waiting.
	/// </summary>
	IEnumerator FadeGameCanvas (CanvasGroup canvasGroup)
	{
		//Loop while the canvasGroup is greater than target
		while(canvasGroup.alpha > 0.0f)
		{
			canvasGroup.alpha -= 0.02f;
			yield return null;
		}

		//Update the gameCanvas and start the process back again after we update the data.
		updateGameCanvas = true;
		state = 5;
		
		StartCoroutine (FadeGameCanvasIn (canvasGroup));
		
		yield return null;
	}
	#endregion

	#region Parse our Dialogue and map the specific string tags in our dialogue from para-established rules
	/// <summary>
	/// Builds the per-line arrays from the dialogue node's text. Each line is either "Speaker,mood:
	/// text", "Speaker: text" or plain narrative. Before that, certain nodes permanently clear the
	/// sisterbirthday or party flags and may rename storyNodeID to an "_extra" node.
	/// </summary>
	private void ParseDialogue ()
	{
		#region Kind of a way to display dialogue of jojo's speech when you say yes / no and it's her birthday.  It compromises portability for the Script structure.
		storyText.text = string.Empty;
		characterNameText.text = string.Empty;

		if (storyNodeID.Equals ("illgowithyou")) 
		{
			sisterbirthday = false;
		}

		if (dialogueNodeID.Equals ("dontgototheparty"))
		{
			party = false;
		}

		cafeTable.SetActive (false);

		#region If these don't apply, concat a specific string to the storynode to target the right node for discussion scenes
		// The goaway nodes switch only when both flags are cleared; the necklace node below
		// switches when either one is.
		if (!sisterbirthday && !party && storyNodeID.Equals ("discussions_doorhouse_goaway"))
		{
			// The renamed id stays in storyNodeID, so the options and the next-node lookups in
			// OptionClicked also use the "_extra" node.
			storyNodeID = storyNodeID + "_extra";
		}

		if (!sisterbirthday && !party && storyNodeID.Equals ("discussions_mickey_goaway"))
		{
			storyNodeID = storyNodeID + "_extra";
		}

		if (!sisterbirthday || !party)
		{
			if (storyNodeID.Equals ("discussions_doorhouse_necklace"))
			{
				storyNodeID = storyNodeID + "_extra";
			}
		}
		#endregion

		if (dialogueNodeID.Equals ("cerealkillercafe_conversation")) 
		{
			cafeTable.SetActive (true);
		}

		if(storyNodeID.Equals("theend"))
		{
			backgroundLoop.volume = 1;
		}

		#endregion

		// Story must return a string here, because it is split without a null check.
		string dialogueNode = Story.GetDialogueNode (storyNodeID, dialogueNodeID);

		// Each newline-separated line becomes one entry in all three arrays.
		string[] dialogueLines = dialogueNode.Split("\n"[0]);
		lineCharacters = new string[dialogueLines.Length];
		lineMoods = new string[dialogueLines.Length];
		dialogueTextLines = new string[dialogueLines.Length];

		#region Maps a dialogueLines array to a characterLines and moodLines array, for retrieval at a later date.
		for(int dln=0;dln<dialogueLines.Length;dln++)
		{
			// Any colon marks a speaker line. Only the text between the first and second colon is
			// kept, so spoken text cannot contain a colon.
			string[] split =  dialogueLines [dln].Split (":"[0]);
			
			if(split.Length > 1) //Does the dialogue have a character assigned to it, or is it strictly narrative style.
			{
				string[] characterAndMood = split [0].Split (","[0]);
				// "Mom,sad: Hello" gives speaker "Mom", mood "sad" and text " Hello", with the
				// leading space kept. "Dad: Hi" gives mood "happy".
				if(characterAndMood.Length > 1) //Does it have a mood or no mood at all? If no mood, default to happy.
				{
					lineCharacters [dln] = characterAndMood [0];
					lineMoods [dln] = characterAndMood [1];

				}else
				{
					lineCharacters [dln] = split [0];
					lineMoods [dln] = "happy";

				}
				
				// A "/" picks a variant by player sex, with the female text first; "@" picks by
				// partner sex and is checked only when there is no "/". Only the first two parts
				// are used.
				string[] playerSexSplit = split[1].Split ("/"[0]);
				string[] partnerSexSplit = split[1].Split("@"[0]);
				if(playerSexSplit.Length > 1)
				{
					if(GameState.playerSex.Equals(GameState.sex.female))
					{
						dialogueTextLines [dln] = CleanTextLine(playerSexSplit[0]);
					}else
					{
						dialogueTextLines [dln] = CleanTextLine(playerSexSplit[1]);
					}
				}else if(partnerSexSplit.Length > 1)
				{
					if(GameState.partnerSex.Equals(GameState.sex.female))
					{
						dialogueTextLines [dln] = CleanTextLine(partnerSexSplit[0]);
					}else
					{
						dialogueTextLines [dln] = CleanTextLine(partnerSexSplit[1]);
					}
				}
				else
				{
					dialogueTextLines [dln] = CleanTextLine(split [1]);
				}

			}else
			{
				// Narrative lines mark speaker and mood with the string "null", which NextLine
				// checks to blank the name box.
				lineCharacters [dln] = "null";
				lineMoods [dln] = "null";

				string[] playerSexSplit = split[0].Split ("/"[0]);
				string[] partnerSexSplit = split[0].Split("@"[0]);
				if(playerSexSplit.Length > 1)
				{
					if(GameState.playerSex.Equals(GameState.sex.female))
					{
						dialogueTextLines [dln] = CleanTextLine(playerSexSplit[0]);
					}else
					{
						dialogueTextLines [dln] = CleanTextLine(playerSexSplit[1]);
					}
				}else if(partnerSexSplit.Length > 1)
				{
					if(GameState.partnerSex.Equals(GameState.sex.female))
					{
						dialogueTextLines [dln] = CleanTextLine(partnerSexSplit[0]);
					}else
					{
						dialogueTextLines [dln] = CleanTextLine(partnerSexSplit[1]);
					}
				}
				else
				{
					dialogueTextLines [dln] = CleanTextLine(split [0]); 
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Replaces case-sensitive #token# placeholders with words chosen by GameState.partnerSex,
	/// friendSex or playerSex; any non-female value picks the male word. Fixed names and the
	/// favourite subject are then inserted, and angle brackets become double quotes. Tokens not
	/// listed here are left in the text.
	/// </summary>
	private string CleanTextLine(string lineToClean)
	{
		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace("#himherpartner#", "her");
		} else {
			lineToClean = lineToClean.Replace("#himherpartner#", "him");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#heshepartner#", "she");
		} else {
			lineToClean = lineToClean.Replace ("#heshepartner#", "he");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#Heshepartner#", "She");
		} else {
			lineToClean = lineToClean.Replace ("#Heshepartner#", "He");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#Hisherpartner#", "Her");
		} else {
			lineToClean = lineToClean.Replace ("#Hisherpartner#", "His");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#hisherpartner#", "her");
		} else {
			lineToClean = lineToClean.Replace ("#hisherpartner#", "his");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#boygirlpartner#", "girl");
		} else {
			lineToClean = lineToClean.Replace ("#boygirlpartner#", "boy");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#boyfriendgirlfriend#", "girlfriend");
		} else {
			lineToClean = lineToClean.Replace ("#boyfriendgirlfriend#", "boyfriend");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#guygirlpartner#", "girl");
		} else {
			lineToClean = lineToClean.Replace ("#guygirlpartner#", "guy");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#prettyhandsomepartner#", "pretty");
		} else {
			lineToClean = lineToClean.Replace ("#prettyhandsomepartner#", "handsome");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#beautifulhandsomepartner#", "beautiful");
		} else {
			lineToClean = lineToClean.Replace ("#beautifulhandsomepartner#", "handsome");
		}

		if (GameState.partnerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#himherpartner#", "her");
		} else {
			lineToClean = lineToClean.Replace ("#himherpartner#", "him");
		}

		if (GameState.friendSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#himherother#", "her");
		} else {
			lineToClean = lineToClean.Replace ("#himherother#", "him");
		}

		if (GameState.friendSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#hesheother#", "she");
		} else {
			lineToClean = lineToClean.Replace ("#hesheother#", "he");
		}

		if (GameState.friendSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#Hesheother#", "She");
		} else {
			lineToClean = lineToClean.Replace ("#Hesheother#", "He");
		}

		if (GameState.friendSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#guygirlother#", "girl");
		} else {
			lineToClean = lineToClean.Replace ("#guygirlother#", "guy");
		}

		if (GameState.playerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#boygirlplayer#", "girl");
		} else {
			lineToClean = lineToClean.Replace ("#boygirlplayer#", "boy");
		}

		if (GameState.playerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#sondaughterplayer#", "daughter");
		} else {
			lineToClean = lineToClean.Replace ("#sondaughterplayer#", "son");
		}

		if (GameState.playerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#daughtersonplayer#", "daughter");
		} else {
			lineToClean = lineToClean.Replace ("#daughtersonplayer#", "son");
		}

		if (GameState.playerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#brothersisterplayer#", "sister");
		} else {
			lineToClean = lineToClean.Replace ("#brothersisterplayer#", "brother");
		}

		if (GameState.playerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#youngmanyoungladyplayer#", "young lady");
		} else {
			lineToClean = lineToClean.Replace ("#youngmanyoungladyplayer#", "young man");
		}

		if (GameState.playerSex.Equals (GameState.sex.female)) {
			lineToClean = lineToClean.Replace ("#beautifulhandsomeplayer#", "beautiful");
		} else {
			lineToClean = lineToClean.Replace ("#beautifulhandsomeplayer#", "handsome");
		}

		// These names are fixed whatever the GameState values are.
		lineToClean = lineToClean.Replace ("#friendname#", "Jojo");
		lineToClean = lineToClean.Replace ("#partnername#", "Mickey");



		// The "#...friend#" tokens always give female pronouns, unlike the "#...other#" tokens
		// above, which follow friendSex.
		lineToClean = lineToClean.Replace("#himherfriend#", "her");
		lineToClean = lineToClean.Replace("#heshefriend#", "she");
		lineToClean = lineToClean.Replace("#Heshefriend#", "She");

		// The subject is inserted as stored; a null value makes string.Replace remove the token.
		lineToClean = lineToClean.Replace ("#favouritesubject#", GameState.favouritesubject);

		// Any "<" or ">" in script text is shown as a double quote.
		lineToClean = lineToClean.Replace ("<", "\"");
		lineToClean = lineToClean.Replace (">", "\"");

		return lineToClean;
	}
	#endregion

	#region Parse our options node for an Array for organizational purposes, until we decide what to do with the options array itself during NextLine();
	/// <summary>
	/// Asks Story for options at indices 0 to 3 and cleans each one; a slot stays null when Story
	/// returns null. NextLine later splits these on "/" and cleans them again.
	/// </summary>
	private void ParseOptions ()
	{
		options = new string[4];

		for(int n=0; n<options.Length; n++)
		{
			string optionsNode = Story.GetDialogueNodeOptions(storyNodeID, dialogueNodeID, n);
			if (optionsNode != null) {
				options [n] = CleanTextLine (optionsNode);
			}

		}
	}
	#endregion

	#region Continuely go onto the next line if there's still options available / it's not EOG. This function is fairly complex and involves a great deal of duties
	/// <summary>
	/// Each call does one of three things: it finishes the line being typed, advances to and types
	/// the next line, or at the last line either arms the option display or shows the options.
	/// </summary>
	public void NextLine()
	{
		// Clicks are ignored during fades, which also keeps the StopAllCoroutines calls below from
		// ending a running fade early.
		if (!fadePlaying) {
			if (textIsPlayingAnimation) 
			{
				
				// Skipping the animation shows the whole line at once and stops AnimateText before
				// it can clear the flag itself.
				storyText.text = currentLineText;

				StopAllCoroutines ();
				speakingSound.Stop ();
				speakingSound.pitch = 1.2f;

				
				textIsPlayingAnimation = false;
			} else 
			{
				
				StopAllCoroutines ();
				
				// After the end of the game, or while options are shown, clicks do nothing here.
				if (!endOfGame && !awaitingOptionSelection) 
				{
					#region Either begins our dialogue pieces, or determines if the user has clicked on it before it changes storynodes.
					if (!clickedBeforeChangingNode) 
					{
						actualTextLineID++;
					}
					// On the repeat click at the last line the index is not advanced, so the text
					// matches and is not typed again.
					if (!dialogueTextLines [actualTextLineID].Equals (currentLineText)) 
					{
						StartCoroutine (AnimateText ());
						textIsPlayingAnimation = true;
					}
					currentLineText = dialogueTextLines [actualTextLineID];
					#endregion

					// Default voice pitch, which the speaker branches below may change.
					speakingSound.pitch = 1.2f;

					// Only a listener whose slot name equals the lowercased speaker name gets the
					// line's mood.
					if (!lineCharacters [actualTextLineID].Equals ("null")) 
					{
						if (characterInListener1.Equals (lineCharacters [actualTextLineID].ToLower ())) 
						{
							listenerController1.ChangeListener (lineCharacters [actualTextLineID], lineMoods [actualTextLineID]);
						}
						if (characterInListener2.Equals (lineCharacters [actualTextLineID].ToLower ())) 
						{
							listenerController2.ChangeListener (lineCharacters [actualTextLineID], lineMoods [actualTextLineID]);
						}
						if (characterInListener3.Equals (lineCharacters [actualTextLineID].ToLower ())) 
						{
							listenerController3.ChangeListener (lineCharacters [actualTextLineID], lineMoods [actualTextLineID]);
						}

						#region Display the character's name in the top of the textbox when they're talking when it's their specific dialogue piece, and changes the sound pitches accordingly for effect

						// Known speaker names map to display names and voice pitches; any other
						// speaker is shown as written, at the default 1.2 pitch.
						if (lineCharacters [actualTextLineID].Equals ("Friend")) 
						{
							characterNameText.text = "JOJO";
							speakingSound.pitch = 1.5f;

						} else if (lineCharacters [actualTextLineID].Equals ("Player")) 
						{
							characterNameText.text = "CHARLIE";

						} else if (lineCharacters [actualTextLineID].Equals ("Jojo")) 
						{
							characterNameText.text = "JOJO";
							speakingSound.pitch = 1.5f;

						} else if (lineCharacters [actualTextLineID].Equals ("Cashier")) 
						{
							characterNameText.text = "CASHIER";
							speakingSound.pitch = 1.3f;

						} else if (lineCharacters [actualTextLineID].Equals ("Cam")) 
						{
							characterNameText.text = "CAM";
							speakingSound.pitch = 1.25f;

						} else if (lineCharacters [actualTextLineID].Equals ("Mom")) 
						{
							characterNameText.text = "MOM";
							speakingSound.pitch = 1.4f;

						} else if (lineCharacters [actualTextLineID].Equals ("Dad")) 
						{
							characterNameText.text = "DAD";
							speakingSound.pitch = 0.9f;

						} else if (lineCharacters [actualTextLineID].Equals ("Partner") && GameState.partnerSex.Equals (GameState.sex.female)) 
						{
							characterNameText.text = "MICKEY";
							speakingSound.pitch = 1.3f;

						} else if (lineCharacters [actualTextLineID].Equals ("Partner") && GameState.partnerSex.Equals (GameState.sex.male)) 
						{
							characterNameText.text = "MICKEY";
							speakingSound.pitch = 1.1f;

						} else if (lineCharacters [actualTextLineID].Equals ("Carol")) 
						{
							characterNameText.text = "CAROL";
							speakingSound.pitch = 1.55f;

						} else if (lineCharacters [actualTextLineID].Equals ("Teacher")) 
						{
							characterNameText.text = "MR. EVANS";
							speakingSound.pitch = 0.9f;

						} else if (lineCharacters [actualTextLineID].Equals ("Toby")) 
						{
							characterNameText.text = "TOBY";
							speakingSound.pitch = 0.9f;
						} else if (lineCharacters [actualTextLineID].Equals ("Cynthia")) 
						{
							characterNameText.text = "EMMA";
							speakingSound.pitch = 0.9f;
						}
						else 
						{
							characterNameText.text = lineCharacters [actualTextLineID];
						}
						#endregion
					} else 
					{
						characterNameText.text = string.Empty;
					}

					// At the last line, the first pass only sets clickedBeforeChangingNode. The
					// next click resets the index to -1 and either shows the options or, when all
					// four slots are null, follows the node's non-option link at once.
					if (actualTextLineID == dialogueTextLines.Length - 1) 
					{
						#region Handles our options when you reach the end of the nodes, if you click on the nextline again it will create a new array of options using the ParseOptions() function.  It displays them if there are options and not the null string.
						if (clickedBeforeChangingNode) 
						{
							actualTextLineID = -1;
							clickedBeforeChangingNode = false;

							if (options [0] == null && options [1] == null && options [2] == null && options [3] == null) 
							{
								OptionClicked (-1);
							}else
							{
								// Buttons are shown only for slots that are neither null nor
								// empty, and clicks stay blocked until OptionClicked runs.
								awaitingOptionSelection = true;
								if (options [0] != null && !options [0].Equals (string.Empty)) 
								{
									// "/" picks the player-sex variant, as with dialogue lines; a
									// button's text is replaced only when that button is shown.
									string[] split = options[0].Split ("/"[0]);
									if(split.Length > 1)
									{
										if(GameState.playerSex.Equals(GameState.sex.female))
										{
											option1.text = CleanTextLine(split[0]);
										}else
										{
											option1.text = CleanTextLine(split[1]);
										}
									}else
									{
										option1.text = CleanTextLine(options [0]);
									}
									option1Button.SetActive (true);
								}
								if (options [1] != null && !options [1].Equals (string.Empty)) 
								{
									string[] split = options[1].Split ("/"[0]);
									if(split.Length > 1)
									{
										if(GameState.playerSex.Equals(GameState.sex.female))
										{
											option2.text = CleanTextLine(split[0]);
										}else
										{
											option2.text = CleanTextLine(split[1]);
										}
									}else
									{
										option2.text = CleanTextLine(options [1]);
									}
									option2Button.SetActive (true);
								}
								if (options [2] != null && !options [2].Equals (string.Empty)) 
								{
									string[] split = options[2].Split ("/"[0]);
									if(split.Length > 1)
									{
										if(GameState.playerSex.Equals(GameState.sex.female))
										{
											option3.text = CleanTextLine(split[0]);
										}else
										{
											option3.text = CleanTextLine(split[1]);
										}
									}else
									{
										option3.text = CleanTextLine(options [2]);
									}
									option3Button.SetActive (true);
								}
								if (options [3] != null && !options [3].Equals (string.Empty)) 
								{
									string[] split = options[3].Split ("/"[0]);
									if(split.Length > 1)
									{
										if(GameState.playerSex.Equals(GameState.sex.female))
										{
											option4.text = CleanTextLine(split[0]);
										}else
										{
											option4.text = CleanTextLine(split[1]);
										}
									}else
									{
										option4.text = CleanTextLine(options [3]);
									}
									option4Button.SetActive (true);
								}
							}
						} else 
						{
							clickedBeforeChangingNode = true;
						}
						#endregion
					}
				}
			}
		}
	}
	#endregion

	#region If we've got options in the node and the button is clicked.  Or there's no options when we get to the end of the node.
	/// <summary>
	/// Takes an option index 0 to 3, or -1 when the node had no options. A next dialogue node takes
	/// priority over a next story node, and null, "null" or empty links count as absent. A story
	/// node change resets the dialogue to "parent" and hides all listeners. With neither link, the
	/// game ends by flagging GameState.endScreen and loading the Menu scene.
	/// </summary>
	public void OptionClicked(int optionID)
	{
		awaitingOptionSelection = false;

		string optionToGoTo = string.Empty;
		string storyNodeToGoTo = string.Empty;

		if(optionID != -1)
		{
			optionToGoTo = Story.GetNextDialogueNodeForChosenOption (storyNodeID, dialogueNodeID, optionID);
			storyNodeToGoTo = Story.GetNextStoryNodeForChosenOption(storyNodeID, dialogueNodeID, optionID);
		}else
		{
			optionToGoTo = Story.GetNextDialogueForNonOptionDialogue(storyNodeID, dialogueNodeID);
			storyNodeToGoTo = Story.GetNextStoryNodeForNonOptionDialogueNode(storyNodeID, dialogueNodeID);
		}


		if (optionToGoTo != null && !optionToGoTo.Equals("null") && !optionToGoTo.Equals(string.Empty))
		{
			dialogueNodeID = optionToGoTo;
			NextNode();
		} // If the storyNodeToGoTo is populated continue to the next storyNode
		else if(storyNodeToGoTo != null && !storyNodeToGoTo.Equals("null") && !storyNodeToGoTo.Equals(string.Empty))
		{
			storyNodeID = storyNodeToGoTo;
			dialogueNodeID = "parent";
			listenerObject1.SetActive (false);
			listenerObject2.SetActive (false);
			listenerObject3.SetActive (false);
			NextNode();
		}else //If we've reached the end of the storyNodes
		{
			endOfGame = true;
			GameState.endScreen = true;
			SceneManager.LoadScene("Menu");
		}
	}
	#endregion

	#region Kind of a hack but works.  Creates an AnimateText IEnumerator bound to the awake stage of the scene to ensure no glitching with time stamps.
	/// <summary>
	/// Runs AnimateText once at load while currentLineText is still empty: the loop runs a single
	/// time, blanks storyText, and then stops the speaking sound.
	/// </summary>
	void Awake ()
	{
		StartCoroutine (AnimateText ());
	}
	/// <summary>
	/// Reveals one more character per wait, from 0 up to the full length. For example, "Hi" shows
	/// "", "H" and then "Hi" over three waits of 0.02 s. It then clears the typing flag and stops
	/// the voice sound, unless NextLine has stopped it first.
	/// </summary>
	IEnumerator AnimateText()
	{
		if (talkingSoundOn) 
		{
			speakingSound.Play ();
		}
		for(int i=0; i<(currentLineText.Length+1);i++)
		{
			//Plays until it equals our currentLineText's length in Characters + 1
			storyText.text = currentLineText.Substring(0, i);

			yield return new WaitForSeconds (currentTextVelocity);

		}
		textIsPlayingAnimation = false;
		speakingSound.Stop ();
	}
	#endregion
}
