// The Main2 scene: a node played line by line, choices and flow, effects, sounds, the options panel.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryPlayTests : GameTest
{
    [Fact]
    public void ANodePlaysLineByLine()
    {
        // A male player makes the mom's greeting say "my son". Later tests load the default female
        // player and see "my daughter".
        LoadGame("kitchenbreakfast", "male", "female");
        Assert.Equal("indexToBackground[2]", Picture("background"));
        Assert.Equal("listenerSprites[4]", Picture("listenerObject1"));
        Assert.Equal("listenerSprites[1]", Picture("listenerObject2"));
        Assert.False(Active("listenerObject3"));
        Assert.Equal("MOM", Shown("characterNameText"));
        Assert.Equal("Good morning, my son.", Shown("storyText"));

        // A pressed frame moves to the next line and starts typing it. Two plain frames then show
        // "Yo", its first two letters, and a second press in mid-typing shows the whole line at
        // once.
        Runtime.Frame(true);
        Runtime.Frame();
        Runtime.Frame();
        Assert.Equal("Yo", Shown("storyText"));
        Runtime.Frame(true);
        Assert.Equal("You look tired. Up all night?", Shown("storyText"));
        Assert.Equal("DAD", Shown("characterNameText"));
        // The switch of speaker to DAD also swaps the second listener's sprite.
        Assert.Equal("listenerSprites[21]", Picture("listenerObject2"));

        Scenes.Tap();
        Assert.Equal("I was gaming.", Shown("storyText"));
        Assert.Equal("CHARLIE", Shown("characterNameText"));

        // mouse: true checks that a click moves the story forward the same way a tap does.
        Scenes.Tap(mouse: true);
        Assert.Equal("Carol turns sixteen on Friday.", Shown("storyText"));
    }

    [Fact]
    public void OptionsLeadToTheirNodesAndNodesWithoutOptionsGoOn()
    {
        LoadGame("afterschoolfirstday");
        TapUntil("You're blushing!");
        Assert.False(Active("option1Button"));
        // The node's options appear on the tap after its last line, while that line stays on
        // screen. A further tap doesn't move past them.
        Scenes.Tap();
        Assert.Equal(new[] { "Tell Jojo everything", "Change the subject", "Text Mickey", "Go home" }, new[] { 1, 2, 3, 4 }.Select(n => Shown("option" + n)));
        Scenes.Tap();
        Assert.Equal("You're blushing!", Shown("storyText"));

        Scenes.Click("option3Button");
        // Picking an option hides the option buttons. Only the first and fourth are checked.
        Assert.False(Active("option1Button") || Active("option4Button"));
        Assert.Equal("You type \"hi\" and delete it. Twice.", Shown("storyText"));
        TapUntil("Just send it!");
        // The path after the third option ends with no options. A tap past its last line therefore
        // follows the node's next story node, cafe_day1, starting at its first line.
        Scenes.Tap();
        Assert.Equal("cafe_day1", StoryNode());
        Assert.Equal("The cereal cafe is full of kids.", Shown("storyText"));
    }

    [Theory]
    [InlineData("option1Button", "discussions_doorhouse_necklace_extra", "I wore my best shirt for nothing.")]
    [InlineData("option2Button", "discussions_doorhouse_necklace", "You missed Carol's birthday for me?")]
    [InlineData("option3Button", "discussions_doorhouse_necklace_extra", "I wore my best shirt for nothing.")]
    public void TheBirthdayAndPartyChoicesPickTheNecklaceScene(string option, string storyNode, string secondLine)
    {
        LoadGame("sistersbirthday");
        TapUntil("Your phone buzzes. Mickey's party is tonight.");
        Scenes.Tap();
        // Options one and three both lead to the _extra necklace scene, and option two leads to
        // the plain one. The second line of each scene tells them apart.
        Scenes.Click(option);
        // Taps go on, up to ten, until the node name starts with "discussions", because each
        // choice has a different number of lines before the scene changes.
        for (int tap = 0; tap < 10 && !StoryNode().StartsWith("discussions"); tap++)
        {
            Scenes.Tap();
        }
        Assert.Equal(storyNode, StoryNode());
        Scenes.Tap();
        Assert.Equal(secondLine, Shown("storyText"));
    }

    [Fact]
    public void TheCafeAndRestaurantTablesShowWhereTheCodeSays()
    {
        LoadGame("cafe_day1");
        Assert.False(Active("cafeTable"));
        // The cafe table is off on the node's first line and comes on with the second, so the
        // table follows the dialogue line and not only the location.
        Scenes.Tap();
        Assert.Equal("Two bowls of rainbow crunch?", Shown("storyText"));
        Assert.True(Active("cafeTable"));
        Assert.False(Active("restaurantTable"));

        // A second LoadGame in the same test replaces the scene. The restaurant node shows its own
        // table, and the cafe table is off.
        LoadGame("illgowithyou");
        Assert.True(Active("restaurantTable"));
        Assert.False(Active("cafeTable"));
    }

    [Fact]
    public void TheStartFadesInAndFadeOutFadeInAndFadeInCharactersFollowTheStory()
    {
        Scenes.Start();
        Scenes.Click("newGameButton");
        Scenes.Click("goButton");
        for (int frame = 0; frame < 5; frame++)
        {
            Runtime.Frame();
        }
        // Five frames after Go, the canvas is part way through fading in. Wait then finishes the
        // fade at exactly 1.
        Assert.InRange(Alpha("gameCanvas"), 0.01f, 0.5f);
        Scenes.Wait();
        Assert.Equal(1f, Alpha("gameCanvas"));

        TapUntil("Make a wish, Jojo always says.");
        Scenes.Tap();
        // This tap starts a fade-out that takes the canvas almost to 0. While it is hidden, the
        // placeholder "..." is the text.
        Assert.True(Alpha("gameCanvas") < 0.01f);
        Scenes.Wait();
        Assert.Equal("...", Shown("storyText"));
        // The next tap and Wait fade back in to full alpha on the following node's first line.
        Scenes.Tap();
        Scenes.Wait();
        Assert.Equal(1f, Alpha("gameCanvas"));
        Assert.Equal("Monday. The alarm rings a third time.", Shown("storyText"));

        TapUntil("Breakfast, young lady!");
        // For fadeincharacters, both listeners start nearly transparent, at 0.01 to 0.1 after two
        // frames, and reach 1 after Wait.
        Runtime.Frame(true);
        Runtime.Frame();
        Assert.InRange(Alpha("listenerController1"), 0.01f, 0.1f);
        Assert.InRange(Alpha("listenerController2"), 0.01f, 0.1f);
        Scenes.Wait();
        Assert.Equal(1f, Alpha("listenerController1"));
    }

    [Fact]
    public void FadeChangesTheSceneWhileHiddenAndWiggleShakesTheBackground()
    {
        LoadGame("kitchenbreakfast");
        TapUntil("Carol turns sixteen on Friday.");
        Scenes.Tap();
        Scenes.Click("option1Button");
        TapUntil("That's my daughter.");
        // After 25 frames the fade is about halfway, with alpha between 0.3 and 0.7. The
        // background still shows the old sprite, and the new one appears only after Wait, while
        // alpha is still below 1.
        Runtime.Frame(true);
        for (int frame = 0; frame < 25; frame++)
        {
            Runtime.Frame();
        }
        Assert.InRange(Alpha("gameCanvas"), 0.3f, 0.7f);
        Assert.Equal("indexToBackground[2]", Picture("background"));
        Scenes.Wait();
        Assert.Equal("indexToBackground[20]", Picture("background"));
        Assert.True(Alpha("gameCanvas") < 1f);
        Scenes.Wait();
        Assert.Equal(1f, Alpha("gameCanvas"));
        // No animation is left playing on the background once the fade is over.
        Assert.Null(Scenes.Find("background").GetComponent<Animator>().playing);

        TapUntil("Charlie loves English literature.");
        Scenes.Tap();
        Scenes.Click("option1Button");
        // This option's line plays the BackgroundWiggle animation on the background.
        Assert.Equal("BackgroundWiggle", Scenes.Find("background").GetComponent<Animator>().playing);
    }

    [Fact]
    public void SoundsFollowThePlaceAndTheSpeaker()
    {
        LoadGame("afterschoolfirstday");
        // The place sets the ambient loops. The pitch of speakingSound differs between these
        // nodes, 1.5 here and 1.55 at the restaurant.
        Assert.True(Sound("outdoorSound").isPlaying && Sound("backgroundLoop").isPlaying);
        Assert.Equal(1.5f, Sound("speakingSound").pitch);

        // Each LoadGame goes through the menu again, so these checks also show that loops from the
        // previous node don't carry over.
        LoadGame("illgowithyou");
        Assert.True(Sound("restaurantSound").isPlaying && Sound("pianoSound").isPlaying);
        Assert.False(Sound("backgroundLoop").isPlaying || Sound("outdoorSound").isPlaying);
        Assert.Equal(1.55f, Sound("speakingSound").pitch);

        LoadGame("cafe_day1");
        Assert.True(Sound("childrenSound").isPlaying && Sound("backgroundLoop").isPlaying);

        LoadGame("party");
        Assert.True(Sound("partyMusic").isPlaying);
        Assert.False(Sound("backgroundLoop").isPlaying);

        LoadGame("discussions_doorhouse_necklace");
        Assert.True(Sound("tenseBackgroundLoop").isPlaying && Sound("outdoorSound").isPlaying);
        Assert.False(Sound("backgroundLoop").isPlaying);
    }

    [Fact]
    public void TheOptionsPanelStopsTapsSavesAndGoesBackToTheMenu()
    {
        LoadGame("kitchenbreakfast");
        // The saved node is changed to parent behind the game's back. That way the save below can
        // be seen to write kitchenbreakfast back.
        PlayerPrefs.SetString("storyNode", "parent");
        PlayerPrefs.Save();
        Scenes.Click("optionsButton");
        Assert.True(Active("savedProgressPanel"));
        Assert.False(Active("progressSavedText"));
        // While the options panel is open, taps don't reach the story, so the first line stays.
        Scenes.Tap();
        Assert.Equal("Good morning, my daughter.", Shown("storyText"));

        Scenes.Click("saveButton");
        Assert.True(Active("progressSavedText"));
        Assert.Contains("storyNode=kitchenbreakfast", File.ReadAllLines(PlayerPrefs.path));
        Scenes.Click("okButton");
        Assert.False(Active("savedProgressPanel"));
        // Once the panel is closed, taps move the story forward again.
        Scenes.Tap();
        Assert.Equal("You look tired. Up all night?", Shown("storyText"));

        Scenes.Click("optionsButton");
        Scenes.Click("mainMenuButton");
        Assert.Equal("Menu", Runtime.sceneName);
    }

    [Fact]
    public void SoundSettingsAreSavedAndComeBackOnTheNextStart()
    {
        LoadGame("kitchenbreakfast");
        Assert.True(Sound("backgroundLoop").isPlaying);
        Assert.Equal("ON", Shown("backgroundMusicButton"));
        Assert.Equal("ON", Shown("talkingSoundButton"));
        Scenes.Click("optionsButton");
        Scenes.Click("backgroundMusicButton");
        Scenes.Click("talkingSoundButton");
        Assert.Equal("OFF", Shown("backgroundMusicButton"));
        Assert.Equal("OFF", Shown("talkingSoundButton"));
        Assert.False(Sound("backgroundLoop").isPlaying);

        // Restart clears objects and statics but keeps PlayerPrefs, so the OFF states checked
        // below must be read from the saved file.
        Restart();
        LoadGame("kitchenbreakfast");
        Assert.Equal("OFF", Shown("backgroundMusicButton"));
        Assert.Equal("OFF", Shown("talkingSoundButton"));
        Assert.False(Sound("backgroundLoop").isPlaying || Sound("tenseBackgroundLoop").isPlaying);
        // With talking sound off, the line still types letter by letter, but speakingSound stays
        // silent.
        Runtime.Frame(true);
        Runtime.Frame();
        Assert.Equal("Y", Shown("storyText"));
        Assert.False(Sound("speakingSound").isPlaying);
    }

    [Fact]
    public void PointingAtTheOptionsButtonPlaysItsSoundAndKeepsTapsOffTheStory()
    {
        LoadGame("kitchenbreakfast");
        ButtonSoundController optionsButton = Scenes.Find("optionsButton").GetComponent<ButtonSoundController>();
        Assert.False(Sound("buttonSound").isPlaying);
        // While the pointer is over the button, its sound plays and taps don't move the story.
        // After OnPointerExit, a tap moves it on again.
        optionsButton.OnPointerEnter(null);
        Assert.True(Sound("buttonSound").isPlaying);
        Scenes.Tap();
        Assert.Equal("Good morning, my daughter.", Shown("storyText"));
        optionsButton.OnPointerExit(null);
        Scenes.Tap();
        Assert.Equal("You look tired. Up all night?", Shown("storyText"));
    }
}
