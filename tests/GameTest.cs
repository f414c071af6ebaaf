// What every test starts from: a new run of the game with an empty PlayerPrefs file, and the steps a player takes.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share static state (PlayerPrefs.path, GameState, Runtime.objects), which is why the
/// assembly turns off parallel runs. Each test gets its own prefs file and deletes it on Dispose.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        // A new file for every test means no save from another test enables Load Game or changes
        // the sound settings.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "ElevenEleven-" + Guid.NewGuid() + ".txt");
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Restart();
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.path);
    }

    // A new run of the program: what it saved in PlayerPrefs stays, its objects and statics are gone.
    protected static void Restart()
    {
        // The roots are copied to an array first, so the loop is not enumerating Runtime.objects
        // while Destroy may change it.
        foreach (GameObject obj in Runtime.objects.Where(obj => obj.parent == null).ToArray())
        {
            UnityEngine.Object.Destroy(obj);
        }
        // TypeInitializer is null for a type with no static initialization, so this line needs
        // GameState to keep some. After it runs, the two fields below are set back by hand.
        typeof(GameState).TypeInitializer.Invoke(null, null);
        GameState.partnerSex = default(GameState.sex);
        GameState.endScreen = false;
    }

    // New Game with the given buttons, up to the story's first line.
    protected static void NewGame(string player, string crush)
    {
        Scenes.Start();
        Scenes.Click("newGameButton");
        Scenes.Click(player);
        Scenes.Click(crush);
        Scenes.Click("goButton");
        Scenes.Wait();
        Scenes.Wait();
    }

    // A game saved at the story node, loaded from the menu, up to the node's first line.
    protected static void LoadGame(string storyNode, string playerSex = "female", string partnerSex = "male")
    {
        PlayerPrefs.SetString("storyNode", storyNode);
        PlayerPrefs.SetString("playerSex", playerSex);
        PlayerPrefs.SetString("partnerSex", partnerSex);
        // The friend takes the sex opposite the partner, as New Game sets it: a female crush gives
        // a male friend.
        PlayerPrefs.SetString("friendSex", partnerSex == "male" ? "female" : "male");
        // Saved before the menu starts, so Load Game finds a save and takes the click.
        PlayerPrefs.Save();
        Scenes.Start();
        Scenes.Click("loadGameButton");
        Scenes.Wait();
        Scenes.Wait();
    }

    // Taps until the line shows, the story's way forward.
    protected static void TapUntil(string line)
    {
        // Stops after 20 taps, so a line that never shows fails the assertion instead of looping.
        for (int tap = 0; tap < 20 && Shown("storyText") != line; tap++)
        {
            Scenes.Tap();
        }
        Assert.Equal(line, Shown("storyText"));
    }

    protected static string Shown(string name)
    {
        // The text is looked up in children as well, since on buttons it sits below the named
        // object.
        return Scenes.Find(name).GetComponentInChildren<Text>().text;
    }

    protected static string Picture(string name)
    {
        return Scenes.Find(name).GetComponent<Image>().sprite.name;
    }

    protected static bool Active(string name)
    {
        return Scenes.Find(name).activeInHierarchy;
    }

    protected static AudioSource Sound(string name)
    {
        return Scenes.Find(name).GetComponent<AudioSource>();
    }

    protected static float Alpha(string name)
    {
        return Scenes.Find(name).GetComponent<CanvasGroup>().alpha;
    }

    protected static string StoryNode()
    {
        return Scenes.Find("storyController").GetComponent<StoryController>().GetStoryNodeID();
    }
}
