// GameState, and the components that a scene would hold but that no scene of the game uses yet.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks GameState's bounded stats and three UI components outside any scene. Each component test
/// builds the objects its component needs by hand and runs one Runtime.Frame so that Awake and
/// Start have run. It then calls the component's methods and reads the results back from the
/// Images, Texts and scales it was given.
/// </summary>
public class ComponentTests : GameTest
{
    [Fact]
    public void StatesRiseAndFallWithin0And100()
    {
        // Each stat must clamp at both ends. Starting from 90, adding 5 gives 95, and adding 20
        // would give 115 so it gives 100. Taking 30 away gives 70, and taking 80 would give -10 so
        // it gives 0.
        void Check(Action<int> set, Action<int> increase, Action<int> decrease, Func<int> get)
        {
            set(90);
            increase(5);
            Assert.Equal(95, get());
            increase(20);
            Assert.Equal(100, get());
            decrease(30);
            Assert.Equal(70, get());
            decrease(80);
            Assert.Equal(0, get());
        }
        Check(GameState.setStateHealth, GameState.IncreaseStateHealth, GameState.DecreaseStateHealth, GameState.getStateHealth);
        Check(GameState.setStateFamilyAndFriends, GameState.IncreaseStateFamilyAndFriends, GameState.DecreaseStateFamilyAndFriends, GameState.getStateFamilyAndFriends);
        Check(GameState.setStateSchool, GameState.IncreaseStateSchool, GameState.DecreaseStateSchool, GameState.getStateSchool);
        Check(GameState.setStatePartner, GameState.IncreaseStatePartner, GameState.DecreaseStatePartner, GameState.getStatePartner);
        // The mood is checked only as a string that is stored and read back unchanged.
        GameState.setPlayerMood("Sad");
        Assert.Equal("Sad", GameState.getPlayerMood());
    }

    [Fact]
    public void TheStateBarsWidthFollowsItsValue()
    {
        StateBarController bar = new GameObject("stateBar").AddComponent<StateBarController>();
        bar.initialValue = 50;
        bar.filling = new GameObject("filling", bar.gameObject).AddComponent<Image>();
        // The scale starts at 2 so the first assertion can show that the frame's Awake or Start
        // rewrote it from initialValue.
        bar.filling.rectTransform.localScale = new Vector2(2, 1);
        Runtime.Frame();
        Assert.Equal(1f, bar.filling.rectTransform.localScale.x);
        // The expected widths follow x = value / 50, with the value held between 0 and 100. So 75
        // gives 1.5, 115 is capped at 100 and gives 2, and -50 is capped at 0 and gives 0, while y
        // stays 1.
        bar.IncreaseValue(25);
        Assert.Equal(1.5f, bar.filling.rectTransform.localScale.x);
        bar.IncreaseValue(40);
        Assert.Equal(2f, bar.filling.rectTransform.localScale.x);
        bar.DecreaseValue(150);
        Assert.Equal(0f, bar.filling.rectTransform.localScale.x);
        Assert.Equal(1f, bar.filling.rectTransform.localScale.y);
    }

    [Fact]
    public void ChangeMoodShowsTheMoodsPictureAndText()
    {
        MoodController mood = new GameObject("mood").AddComponent<MoodController>();
        mood.indexToMoodSprites = new[] { new Sprite("happy"), new Sprite("sad") };
        mood.moodImage = new GameObject("moodImage", mood.gameObject).AddComponent<Image>();
        mood.moodText = new GameObject("moodText", mood.gameObject).AddComponent<Text>();
        // The frame gives the component Awake and Start first. Index 1 then picks the second
        // sprite, named sad, while the text comes from the mood argument.
        Runtime.Frame();
        mood.ChangeMood(1, "Sad");
        Assert.Equal("sad", mood.moodImage.sprite.name);
        Assert.Equal("Sad", mood.moodText.text);
    }

    [Fact]
    public void ADesirePopsUpWithItsTextAndPopsOut()
    {
        DesireController desire = new GameObject("desire").AddComponent<DesireController>();
        desire.desireBox = new GameObject("desireBox", desire.gameObject);
        desire.desireText = new GameObject("desireText", desire.desireBox).AddComponent<Text>();
        Runtime.Frame();
        // After one frame the box is expected to be hidden, so the component's own setup must
        // deactivate it. Indexes 0 and 1 then pick texts that the component itself holds.
        Assert.False(desire.desireBox.activeSelf);
        desire.PopUpDesire(0);
        Assert.True(desire.desireBox.activeSelf);
        Assert.Equal("I wish I could speak to J.J\nI wonder if he loves me back...", desire.desireText.text);
        desire.PopUpDesire(1);
        Assert.Equal("Nothing", desire.desireText.text);
        desire.PopOutDesire();
        Assert.False(desire.desireBox.activeSelf);
    }
}
