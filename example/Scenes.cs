// What Unity's Menu and Main2 scenes hold, built in code with the game's own scripts and every field they use
// wired; objects are named after the fields they fill, and art is blank placeholders. Also the player's part:
// clicks, taps and waiting passed on as Unity would, and the screen printed as text.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code and drives them the way a player would. Start registers
/// BuildMenu and BuildMain2 as the builders for the scene names and asks for the menu. The runtime
/// builds it at the end of the first frame of the Wait that follows. Both builders create objects
/// through Make and MakeImage, so every object joins Runtime.objects and its parent's children, and
/// they wire the game components' fields to those objects. Click on a usable button, Tap and Wait
/// each end after FramesPerCommand frames. Screen then walks Runtime.objects from the roots to
/// print what is active and shows something.
/// </summary>
public static class Scenes
{
    // About a second of game time.
    public const int FramesPerCommand = 50;

    // The game starts: both scenes known to the engine, the menu open.
    public static void Start()
    {
        // Builders are looked up by these names when a frame ends with a scene pending, so a name
        // that was never registered would make that lookup throw.
        Runtime.scenes["Menu"] = BuildMenu;
        Runtime.scenes["Main2"] = BuildMain2;
        SceneManager.LoadScene("Menu");
        // LoadScene only marks the menu as pending, so nothing exists until this Wait's first
        // frame ends and builds it; the other 49 frames give the new behaviours Start and Update.
        Wait();
    }

    private static void BuildMenu()
    {
        // These three sit at the root of the menu scene, so loading Main2 destroys them like any
        // root, unless a script marks their root with DontDestroyOnLoad.
        new GameObject("story").AddComponent<Story>();
        new GameObject("gameState").AddComponent<GameState>();
        new GameObject("storyConfig").AddComponent<StoryConfig>();

        // Every menu control hangs under menuCanvas, so deactivating the canvas makes Click refuse
        // all of them and Screen hide them, because both look at the whole chain of parents.
        GameObject canvas = new GameObject("menuCanvas");
        MenuInputController menu = canvas.AddComponent<MenuInputController>();
        menu.newGameButton = Make<Button>("newGameButton", canvas);
        menu.loadGameButton = Make<Button>("loadGameButton", canvas);
        menu.creditsButton = Make<Button>("creditsButton", canvas);
        menu.exitButton = Make<Button>("exitButton", canvas);
        menu.backgroundMusic = Make<AudioSource>("backgroundMusic", canvas);

        // Each panel gets a placeholder sprite so Screen prints it while it is active. The choice
        // buttons are children of newGamePanel, so they can only be clicked while that panel is
        // active.
        menu.newGamePanel = MakeImage("newGamePanel", canvas, "panel");
        menu.malePlayer = Make<Button>("malePlayer", menu.newGamePanel);
        // Each highlight image is a child of its button's object, so it can be shown or hidden
        // without touching the button, and Screen prints it indented under that button.
        menu.backgroundimageMalePlayer = MakeImage("backgroundimageMalePlayer", menu.malePlayer.gameObject, "highlight");
        menu.femalePlayer = Make<Button>("femalePlayer", menu.newGamePanel);
        menu.backgroundimageFemalePlayer = MakeImage("backgroundimageFemalePlayer", menu.femalePlayer.gameObject, "highlight");
        menu.maleCrush = Make<Button>("maleCrush", menu.newGamePanel);
        menu.backgroundimageMaleCrush = MakeImage("backgroundimageMaleCrush", menu.maleCrush.gameObject, "highlight");
        menu.femaleCrush = Make<Button>("femaleCrush", menu.newGamePanel);
        menu.backgroundimageFemaleCrush = MakeImage("backgroundimageFemaleCrush", menu.femaleCrush.gameObject, "highlight");
        menu.goButton = Make<Button>("goButton", menu.newGamePanel);
        menu.backButton = Make<Button>("backButton", menu.newGamePanel);

        menu.creditsPanel = MakeImage("creditsPanel", canvas, "panel");
        menu.backButtonCredits = Make<Button>("backButtonCredits", menu.creditsPanel);
        menu.endPanel = MakeImage("endPanel", canvas, "panel");
        menu.endMenuButton = Make<Button>("endMenuButton", menu.endPanel);
        menu.loadingPanel = MakeImage("loadingPanel", canvas, "panel");
    }

    /// <summary>
    /// storyController and guiInputController are separate roots, linked only through the
    /// gui.storyController reference and not through the hierarchy.
    /// </summary>
    private static void BuildMain2()
    {
        StoryController story = new GameObject("storyController").AddComponent<StoryController>();
        GuiInputController gui = new GameObject("guiInputController").AddComponent<GuiInputController>();
        gui.storyController = story;

        GameObject canvas = new GameObject("gameCanvas");
        story.gameCanvas = canvas.AddComponent<CanvasGroup>();
        Image background = Make<Image>("background", canvas);
        // In this engine the Animator only records the last state passed to Play. Any visible
        // change to the background therefore has to come from BackgroundController setting the
        // image's sprite.
        story.backgroundAnimator = background.gameObject.AddComponent<Animator>();
        story.backgroundController = background.gameObject.AddComponent<BackgroundController>();
        story.backgroundController.background = background;
        // Gives 21 blank sprites named indexToBackground[0] to indexToBackground[20], so the
        // printed sprite name shows which index the controller chose.
        story.backgroundController.indexToBackground = Sprites("indexToBackground", 21);
        story.backgroundController.title = Make<Text>("title", canvas);
        story.screen1 = MakeImage("screen1", canvas, "screen");
        story.screen2 = MakeImage("screen2", canvas, "screen");
        story.screen3 = MakeImage("screen3", canvas, "screen");
        story.screen4 = MakeImage("screen4", canvas, "screen");
        story.cafeTable = MakeImage("cafeTable", canvas, "table");
        story.restaurantTable = MakeImage("restaurantTable", canvas, "table");

        // Each call fills three StoryController fields at once through its out parameters. The
        // number goes into the object names, for example listenerController1 and listenerObject1.
        story.listenerController1 = MakeListener("1", "left", canvas, out story.listenerObject1, out story.characterCanvas1);
        story.listenerController2 = MakeListener("2", "center", canvas, out story.listenerObject2, out story.characterCanvas2);
        story.listenerController3 = MakeListener("3", "right", canvas, out story.listenerObject3, out story.characterCanvas3);

        story.dialoguePanel = MakeImage("dialoguePanel", canvas, "panel");
        story.characterNameText = Make<Text>("characterNameText", story.dialoguePanel);
        story.storyText = Make<Text>("storyText", story.dialoguePanel);

        // The same option is wired into both controllers: GuiInputController gets the Button, and
        // StoryController gets its GameObject and the child Text.
        gui.option1Button = MakeOption("1", canvas, out story.option1Button, out story.option1);
        gui.option2Button = MakeOption("2", canvas, out story.option2Button, out story.option2);
        gui.option3Button = MakeOption("3", canvas, out story.option3Button, out story.option3);
        gui.option4Button = MakeOption("4", canvas, out story.option4Button, out story.option4);

        gui.optionsButton = Make<Button>("optionsButton", canvas);
        // The sound controller sits on the options button's own object, and the AudioSource it
        // plays sits on a child of that object.
        gui.optionsButtonController = gui.optionsButton.gameObject.AddComponent<ButtonSoundController>();
        gui.optionsButtonController.buttonSound = Make<AudioSource>("buttonSound", gui.optionsButton.gameObject);

        gui.savedProgressPanel = MakeImage("savedProgressPanel", canvas, "panel");
        gui.saveButton = Make<Button>("saveButton", gui.savedProgressPanel);
        // This field holds the Text's GameObject, not the Text. Its text is filled here because
        // Screen prints a Text only when the text is non-empty.
        gui.progressSavedText = Make<Text>("progressSavedText", gui.savedProgressPanel).gameObject;
        gui.progressSavedText.GetComponent<Text>().text = "progress saved";
        gui.talkingSoundButton = Make<Button>("talkingSoundButton", gui.savedProgressPanel);
        // Both button labels are named text and no field points at them. They start empty, so
        // Screen prints them only once something writes their text.
        Make<Text>("text", gui.talkingSoundButton.gameObject);
        gui.backgroundMusicButton = Make<Button>("backgroundMusicButton", gui.savedProgressPanel);
        Make<Text>("text", gui.backgroundMusicButton.gameObject);
        gui.okButton = Make<Button>("okButton", gui.savedProgressPanel);
        gui.mainMenuButton = Make<Button>("mainMenuButton", gui.savedProgressPanel);

        // The sounds holder has no component of its own, so Screen prints it only while at least
        // one source under it is playing.
        GameObject sounds = new GameObject("sounds");
        story.speakingSound = Make<AudioSource>("speakingSound", sounds);
        story.outdoorSound = Make<AudioSource>("outdoorSound", sounds);
        story.restaurantSound = Make<AudioSource>("restaurantSound", sounds);
        story.childrenSound = Make<AudioSource>("childrenSound", sounds);
        story.pianoSound = Make<AudioSource>("pianoSound", sounds);
        story.backgroundLoop = Make<AudioSource>("backgroundLoop", sounds);
        story.tenseBackgroundLoop = Make<AudioSource>("tenseBackgroundLoop", sounds);
        story.partyMusic = Make<AudioSource>("partyMusic", sounds);
    }

    // A listener sits on an always-active holder with its CanvasGroup; the picture that StoryController hides is its child.
    private static ListenerController MakeListener(string number, string position, GameObject parent, out GameObject listenerObject, out CanvasGroup characterCanvas)
    {
        // Frame only updates behaviours whose object is activeInHierarchy. Hiding the child
        // picture therefore leaves this ListenerController running, while hiding the holder would
        // stop it.
        ListenerController listener = Make<ListenerController>("listenerController" + number, parent);
        characterCanvas = listener.gameObject.AddComponent<CanvasGroup>();
        listener.position = position;
        // Gives 27 sprites named listenerSprites[0] to listenerSprites[26]. Each listener gets its
        // own array with the same names.
        listener.listenerSprites = Sprites("listenerSprites", 27);
        listener.listener = Make<Image>("listenerObject" + number, listener.gameObject);
        listenerObject = listener.listener.gameObject;
        return listener;
    }

    // An option is one object holding the Button, with its Text as child.
    private static Button MakeOption(string number, GameObject parent, out GameObject optionButton, out Text option)
    {
        Button button = Make<Button>("option" + number + "Button", parent);
        optionButton = button.gameObject;
        option = Make<Text>("option" + number, optionButton);
        return button;
    }

    private static T Make<T>(string name, GameObject parent) where T : Component, new()
    {
        // The GameObject constructor adds the object to Runtime.objects and to the parent's
        // children. AddComponent names the component after the object, so the name given here is
        // what Find and Screen see.
        return new GameObject(name, parent).AddComponent<T>();
    }

    private static GameObject MakeImage(string name, GameObject parent, string placeholder)
    {
        Image image = Make<Image>(name, parent);
        // The sprite is named after the kind of art, such as panel, screen, table or highlight,
        // which is all that Screen prints for it.
        image.sprite = new Sprite(placeholder);
        return image.gameObject;
    }

    private static Sprite[] Sprites(string array, int count)
    {
        // For example, Sprites("x", 3) gives three sprites named x[0], x[1] and x[2].
        return Enumerable.Range(0, count).Select(index => new Sprite(array + "[" + index + "]")).ToArray();
    }

    public static GameObject Find(string name)
    {
        // When names repeat, the most recently created object wins, and null comes back when none
        // matches. Destroyed objects leave the list, so a previous scene's buttons can no longer
        // be found.
        return Runtime.objects.LastOrDefault(obj => obj.name == name);
    }

    // A mouse click on an active, interactable button: pointer enter, click, pointer exit; then a second passes.
    public static bool Click(string name)
    {
        GameObject obj = Find(name);
        Button button = obj == null ? null : obj.GetComponent<Button>();
        // An object counts only if it has a Button, is active all the way up its parents and is
        // interactable. Otherwise no handler runs and no time passes, and Program prints an error
        // instead of the screen.
        if (button == null || !obj.activeInHierarchy || !button.interactable)
        {
            return false;
        }
        // The handlers are copied into an array first, so one that adds or removes components does
        // not disturb the loop. Pointer enter runs before onClick, as when the mouse reaches the
        // button first.
        foreach (IPointerEnterHandler handler in obj.components.OfType<IPointerEnterHandler>().ToArray())
        {
            handler.OnPointerEnter(new PointerEventData());
        }
        // The listeners run right here, outside any frame. A scene they ask for loads at the end
        // of the first frame of the Wait below.
        button.onClick.Invoke();
        foreach (IPointerExitHandler handler in obj.components.OfType<IPointerExitHandler>().ToArray())
        {
            handler.OnPointerExit(new PointerEventData());
        }
        Wait();
        return true;
    }

    // A touch of the screen, or a mouse click on it, then the rest of a second.
    public static void Tap(bool mouse = false)
    {
        // Only the first frame carries the input: a touch that also counts as Fire1, or with mouse
        // set, Fire1 alone. The 49 plain frames that follow make a tap last FramesPerCommand
        // frames in all.
        Runtime.Frame(!mouse, mouse);
        for (int frame = 1; frame < FramesPerCommand; frame++)
        {
            Runtime.Frame();
        }
    }

    public static void Wait()
    {
        for (int frame = 0; frame < FramesPerCommand; frame++)
        {
            Runtime.Frame();
        }
    }

    // The scene's name, then each active object that shows something, indented under its parent.
    public static string Screen()
    {
        // Only roots are walked here. Their children are reached through Print's recursion, so
        // each object appears exactly once, under its parent.
        StringBuilder screen = new StringBuilder("== " + Runtime.sceneName + " ==\n");
        foreach (GameObject obj in Runtime.objects.Where(obj => obj.parent == null))
        {
            Print(obj, "", screen);
        }
        return screen.ToString();
    }

    private static void Print(GameObject obj, string indent, StringBuilder screen)
    {
        // An inactive object hides its whole subtree, which matches what activeInHierarchy reports
        // for its descendants.
        if (!obj.activeSelf)
        {
            return;
        }
        // Children print into their own buffer first, so the parent can decide to print its line
        // only if it shows something or some descendant did.
        StringBuilder below = new StringBuilder();
        foreach (GameObject child in obj.children)
        {
            Print(child, indent + "  ", below);
        }
        string shows = "";
        foreach (Component component in obj.components)
        {
            if (component is Text text && !string.IsNullOrEmpty(text.text))
            {
                shows += " \"" + text.text + "\"";
            }
            if (component is Image image && image.sprite != null)
            {
                shows += " [" + image.sprite.name + "]";
            }
            if (component is Button button)
            {
                shows += button.interactable ? " <button>" : " <button, not interactable>";
            }
            if (component is AudioSource sound && sound.isPlaying)
            {
                shows += " (playing)";
            }
            // The alpha is printed as a truncated whole percent, so an alpha of 0.999 prints as
            // 99%; at an alpha of 1 nothing is printed.
            if (component is CanvasGroup group && group.alpha < 1)
            {
                shows += " (alpha " + (int)(group.alpha * 100) + "%)";
            }
        }
        // An object with nothing to show and no printed descendant is left out, such as a canvas
        // whose children are all hidden.
        if (shows != "" || below.Length > 0)
        {
            screen.Append(indent + obj.name + shows + "\n").Append(below);
        }
    }
}
