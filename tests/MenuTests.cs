// The Menu scene: new game, load game, credits, exit and the end screen.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a new temporary PlayerPrefs file and a restarted runtime from GameTest, so it can
/// check the exact contents of the file.
/// </summary>
public class MenuTests : GameTest
{
    [Fact]
    public void NewGameSetsTheSexesSavesThemAndOpensTheStory()
    {
        Scenes.Start();
        Scenes.Click("newGameButton");
        Assert.True(Active("newGamePanel"));
        Scenes.Click("malePlayer");
        Scenes.Click("femaleCrush");
        Assert.True(Active("backgroundimageMalePlayer") && Active("backgroundimageFemaleCrush"));
        Assert.False(Active("backgroundimageFemalePlayer") || Active("backgroundimageMaleCrush"));
        // With a male player and a female crush, the friend is male. The friend is always the sex
        // opposite the partner, the same rule LoadGame uses to write friendSex.
        Assert.Equal(GameState.sex.male, GameState.playerSex);
        Assert.Equal(GameState.sex.female, GameState.partnerSex);
        Assert.Equal(GameState.sex.male, GameState.friendSex);
        // Back closes the panel, but the choices are kept. The Go click below selects no sex
        // again, yet the save still shows male/female, so the choices live in GameState and not in
        // the panel.
        Scenes.Click("backButton");
        Assert.False(Active("newGamePanel"));

        Scenes.Click("newGameButton");
        Scenes.Click("goButton");
        Assert.True(Active("loadingPanel"));
        // The menu music is expected to be almost silent by the time the loading panel shows.
        Assert.True(Sound("backgroundMusic").volume < 0.05f);
        // The lines are compared in order, so the order in which the save writes its keys is
        // checked too. A new game always saves the node parent.
        Assert.Equal(new[] { "partnerSex=female", "friendSex=male", "playerSex=male", "storyNode=parent" }, File.ReadAllLines(PlayerPrefs.path));
        // Two Wait calls, the same pair NewGame and LoadGame use, bring the story to its first
        // line.
        Scenes.Wait();
        Scenes.Wait();
        Assert.Equal("Main2", Runtime.sceneName);
        Assert.Equal("parent", StoryNode());
        Assert.Equal("Your phone shows 11.11 again.", Shown("storyText"));
    }

    [Fact]
    public void LoadGameIsOffWithoutASaveAndResumesAtTheSavedNode()
    {
        Scenes.Start();
        // With an empty PlayerPrefs file there is no saved node, so Click is expected to report
        // that the load button did nothing.
        Assert.False(Scenes.Click("loadGameButton"));

        LoadGame("cafe_day1", "male", "female");
        Assert.Equal("Main2", Runtime.sceneName);
        Assert.Equal("cafe_day1", StoryNode());
        Assert.Equal("indexToBackground[3]", Picture("background"));
        Assert.Equal("The cereal cafe is full of kids.", Shown("storyText"));
        Assert.Equal(GameState.sex.male, GameState.playerSex);
        Assert.Equal(GameState.sex.female, GameState.partnerSex);
        Assert.Equal(GameState.sex.male, GameState.friendSex);
    }

    [Fact]
    public void CreditsOpenAndClose()
    {
        Scenes.Start();
        Scenes.Click("creditsButton");
        Assert.True(Active("creditsPanel"));
        Scenes.Click("backButtonCredits");
        Assert.False(Active("creditsPanel"));
    }

    [Fact]
    public void ExitOpensTheFoundationsAddress()
    {
        Scenes.Start();
        Scenes.Click("exitButton");
        // Exit is checked through the URL recorded by Application.openedURL.
        Assert.Equal("http://www.storyfoundation.example", Application.openedURL);
    }

    [Fact]
    public void TheLastNodeEndsTheGameOnTheEndPanel()
    {
        LoadGame("theend");
        Assert.Equal("THE END", Shown("title"));
        TapUntil("This time you keep it to yourself.");
        // One tap past the node's last line leaves Main2 for Menu, and the end panel is already
        // active there.
        Scenes.Tap();
        Assert.Equal("Menu", Runtime.sceneName);
        Assert.True(Active("endPanel"));
        Scenes.Click("endMenuButton");
        Assert.False(Active("endPanel"));
    }
}
