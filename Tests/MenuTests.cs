/*
 * Covers the splash screen, the main menu buttons, the pause menu, volume and mute, sound
 * rebinding across scenes, keyboard navigation of the login and menu forms, and character
 * filtering in input fields. Each case starts from a Play.Load. Time moves only through
 * Play.Frames, which defaults to 0.05 seconds a frame, so every timed check is counted in frames.
 * Scene changes are checked by name through Scene().
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class MenuTests
{
    static string Scene() { return SceneManager.GetActiveScene().name; }

    [Fact]
    public void SplashPlaysTheIntroThenOpensTheMainMenu()
    {
        Play.Load(0);
        // Forty frames of 0.05 s make two seconds, and the intro is still playing then. Thirty
        // more frames bring the total to 3.5 s, by which point MainMenu has loaded on its own.
        Play.Frames(40);
        Assert.True(Play.Find<VideoPlayer>().isPlaying);
        Assert.Equal("SplashScreen", Scene());
        Play.Frames(30);
        Assert.Equal("MainMenu", Scene());

        Play.Load(0);
        // Skip opens MainMenu straight away, without waiting for the intro to end.
        Play.Click("Skip");
        Assert.Equal("MainMenu", Scene());
    }

    [Fact]
    public void MenuButtonsOpenScenesAndExitQuits()
    {
        Play.Load(1);
        Play.Click("Build");
        Assert.Equal("TestBuilder", Scene());
        Play.Click("Back");
        Assert.Equal("MainMenu", Scene());
        Play.Click("Play");
        Assert.Equal("TestPlayer", Scene());

        Play.Load(1);
        // Exit clears Engine.Running. It is set back to true so later cases can keep stepping
        // frames.
        Play.Click("Exit");
        Assert.False(Engine.Running);
        Engine.Running = true;
    }

    [Fact]
    public void EscapeShowsThenHidesThePauseMenu()
    {
        Play.Load(1);
        GameObject menu = Play.Find<OpenMenu>().menu;
        // Escape opens the menu on the next frame, and a frame with no key press leaves it open.
        // Only a second Escape closes it.
        Engine.Press(KeyCode.Escape);
        Play.Frames();
        Assert.True(menu.activeSelf);
        Play.Frames();
        Assert.True(menu.activeSelf);
        Engine.Press(KeyCode.Escape);
        Play.Frames();
        Assert.False(menu.activeSelf);
    }

    [Fact]
    public void SliderSetsEveryVolumeAndMuteButtonsSilenceAndToggleIcons()
    {
        Play.Load(1);
        ChangeVolume options = Play.Find<ChangeVolume>();
        AudioManager audio = AudioManager.audioManager;
        // At slider 1 the beep plays at full volume and the music at 0.8, so music follows the
        // slider at 80%. The check below at 0.5 gives 0.4.
        options.slider.value = 1f;
        Assert.Equal(1f, audio.Beep.volume);
        Assert.Equal(.8f, audio.PlaySource.volume, 3);

        // Each mute button zeroes its source and hides its icon. A second click unmutes, and after
        // that the slider sets both volumes again.
        Play.Click(options.MuteMusic);
        Play.Click(options.MuteSFX);
        Assert.Equal(0f, audio.PlaySource.volume);
        Assert.Equal(0f, audio.Beep.volume);
        Assert.False(options.musicMute.enabled);
        Assert.False(options.sfxMute.enabled);

        Play.Click(options.MuteMusic);
        Play.Click(options.MuteSFX);
        options.slider.value = .5f;
        Assert.Equal(.4f, audio.PlaySource.volume, 3);
        Assert.Equal(.5f, audio.Beep.volume);
        Assert.True(options.musicMute.enabled && options.sfxMute.enabled);

        // After a scene that holds a second AudioManager, muted effects stay silent in TestPlayer.
        Play.Load(0);
        Play.Click("Skip");
        Play.Frames();
        Play.Click(Play.Find<ChangeVolume>().MuteSFX);
        Play.Load(3);
        // The effects mute set in the previous scene still holds after TestPlayer loads, so all
        // three effect sources are at zero.
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { audio.Beep.volume, audio.RightAnswer.volume, audio.WrongAnswer.volume });
        audio.MuteSFX();
    }

    [Fact]
    public void SceneLoadsRebindSoundsAndPlayTheMusicAndMessagesPlayTheirSound()
    {
        // Loading TestPlayer points the shared AudioManager at that scene's tagged AudioSources
        // and starts the scene's music clip on PlaySource.
        Play.Load(3);
        AudioManager audio = AudioManager.audioManager;
        AudioSource music = GameObject.FindWithTag("Music").GetComponent<AudioSource>();
        Assert.Same(GameObject.FindWithTag("BeepSound").GetComponent<AudioSource>(), audio.Beep);
        Assert.Same(GameObject.FindWithTag("CorrectSound").GetComponent<AudioSource>(), audio.RightAnswer);
        Assert.Same(GameObject.FindWithTag("WrongSound").GetComponent<AudioSource>(), audio.WrongAnswer);
        Assert.Same(music.clip, audio.PlaySource.clip);
        Assert.True(audio.PlaySource.isPlaying);

        AudioSource[] sources = { audio.Beep, audio.RightAnswer, audio.WrongAnswer, audio.PlaySource };
        AudioMessage message = Play.Find<AudioMessage>();
        string[] words = { "click", "right", "wrong", "music" };
        for (int i = 0; i < words.Length; i++)
        {
            // All sources are stopped each round, so only the one named by the word can be
            // playing. "beep" plays none of them, while click, right, wrong and music each start
            // their own source.
            foreach (AudioSource source in sources)
                source.Stop();
            message.OnClick("beep");
            Assert.DoesNotContain(sources, s => s.isPlaying);
            message.OnClick(words[i]);
            Assert.Equal(new[] { sources[i] }, sources.Where(s => s.isPlaying));
        }

        // An AudioMessage made before the AudioManager's Awake plays through it all the same.
        AudioManager.audioManager = null;
        // The static reference is null only while the component is added, so the message has to
        // find the manager when it is clicked, not when it is created.
        message = new GameObject("EarlyMessage").AddComponent<AudioMessage>();
        AudioManager.audioManager = audio;
        message.OnClick("click");
        Assert.True(audio.Beep.isPlaying);
    }

    [Fact]
    public void TabMovesDownTheFormAndEnterPressesItsButtonAndMenuButtonsSwitchTheFormAndBeep()
    {
        // Signed out, MainMenu shows the login form, and SignIn puts focus on Username.
        Play.SignOut();
        UINavigation navigation = Play.Find<UINavigation>();
        Account_Login_Creation login = Play.Login();
        Play.Click("SignIn");
        Assert.True(login.gameObject.activeSelf && login.Username.isFocused);
        // Tab goes from Username to Password, then to nothing selected, then back to Username, so
        // the cycle includes one empty step.
        Engine.Press(KeyCode.Tab);
        Play.Frames();
        Assert.Same(login.Password, navigation.activeSelectable);
        Assert.True(login.Password.isFocused);
        Engine.Press(KeyCode.Tab);
        Play.Frames();
        Assert.Null(navigation.activeSelectable);
        Assert.False(login.Password.isFocused);
        Engine.Press(KeyCode.Tab);
        Play.Frames();
        Assert.Same(login.Username, navigation.activeSelectable);

        login.Username.text = Play.Unique("nobody");
        // Return presses the login button for an account that does not exist. This shows the error
        // and keeps LoginEnter as the Enter target.
        Engine.Press(KeyCode.Return);
        Play.Frames();
        Assert.True(login.ErrorMessage.enabled);
        Assert.Same(navigation.LoginEnter, navigation.EnterSelectable);

        // Opening the account-creation form moves both the focus and the Enter target to it, and
        // Cancel moves both back to the login form.
        Play.Click("CreateAccount");
        Assert.True(login.CreatedUsername.isFocused);
        Assert.Same(navigation.CreateEnter, navigation.EnterSelectable);
        Play.Click("Cancel");
        Assert.True(login.Username.isFocused);
        Assert.Same(navigation.LoginEnter, navigation.EnterSelectable);

        // After sign-in the menu selects MenuFirst and has no Enter target. The first Tab clears
        // the selection and the next one selects MenuFirst again.
        Play.SignIn();
        navigation = Play.Find<UINavigation>();
        Assert.Same(navigation.MenuFirst.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
        Assert.Null(navigation.EnterSelectable);
        Engine.Press(KeyCode.Tab);
        Play.Frames();
        Assert.Null(navigation.activeSelectable);
        Engine.Press(KeyCode.Tab);
        Play.Frames();
        Assert.Same(navigation.MenuFirst, navigation.activeSelectable);
        AudioManager.audioManager.Beep.Stop();
        // Find beeps, focuses the first field of the form it opens, and makes BuilderEnter the
        // Enter target.
        Play.Click("Find");
        Assert.True(AudioManager.audioManager.Beep.isPlaying);
        Assert.True(navigation.BuilderFirst.GetComponent<InputField>().isFocused);
        Assert.Same(navigation.BuilderEnter, navigation.EnterSelectable);
    }

    [Fact]
    public void FieldsKeepOnlyTheCharactersTheirRulesAllow()
    {
        // Each field drops the characters its rule forbids. Username keeps letters, digits and
        // spaces, Author drops only the tab, and both an UpdateInputField field and the builder's
        // time field keep digits only.
        Play.Load(1);
        Play.Click("SignIn");
        Play.Frames();
        Play.Type(Play.Login().Username, "Ann B!_\t7");
        Assert.Equal("Ann B7", Play.Login().Username.text);
        InputField author = GameObject.Find("Author").GetComponent<InputField>();
        Play.Type(author, "A.\tB!");
        Assert.Equal("A.B!", author.text);
        InputField attempts = new GameObject("Attempts").AddComponent<InputField>();
        attempts.gameObject.AddComponent<UpdateInputField>();
        // One frame runs after AddComponent so that UpdateInputField has started before any
        // typing.
        Play.Frames();
        Play.Type(attempts, "3 x4");
        Assert.Equal("34", attempts.text);

        Play.Load(2);
        Play.Click("TimeLimit");
        Play.Frames();
        InputField time = Play.Find<BuildControl>().SetTime;
        Play.Type(time, "1a5 ");
        Assert.Equal("15", time.text);
    }
}
