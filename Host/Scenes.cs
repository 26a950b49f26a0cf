// The host's part of the engine: builds each scene in code with the objects, components, names,
// tags, children and prefabs that the scripts look up or are wired to, as the editor's scenes
// hold them. Art, sound and video are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds each scene from code when that scene is loaded. Nearly every helper below creates one
/// GameObject per component and names it, because the tests find buttons by name through Play.Click
/// and then reach the rest through the wired fields. Objects are placed at the root unless a parent
/// transform is passed.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The indexes must match the scene numbers the scripts load. MainMenu's Play and Build buttons
    /// call Load(3) and Load(2), the Back buttons call Load(1), and Program loads index 0 after
    /// this registration.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene(0, "SplashScreen", SplashScreen);
        Engine.AddScene(1, "MainMenu", MainMenu);
        Engine.AddScene(2, "TestBuilder", TestBuilder);
        Engine.AddScene(3, "TestPlayer", TestPlayer);
    }

    /// <summary>
    /// SetParent(null) leaves the object at the root. Passing active false creates a page hidden
    /// until a handler shows it, as with PauseMenu, CreateAccountPage, SQPage and
    /// UpdateAccountPage.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Creating a new object for each component keeps the component's name equal to the object's
    /// name, which is how buttons and pages are looked up.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Error messages are built with their final text but with enabled false. Checks then only
    /// toggle enabled, and the tests assert on that flag.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "", bool enabled = true)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        label.enabled = enabled;
        return label;
    }

    /// <summary>
    /// textComponent is a child Text named "Text". ProfileQueryManager, QueryManager and the
    /// BuildControl handlers read that Text rather than the InputField itself. validated adds
    /// UpdateInputField to the field's own object.
    /// </summary>
    static InputField Field(string name, Transform parent, bool validated = false)
    {
        InputField field = Add<InputField>(name, parent);
        field.textComponent = Label("Text", field.transform);
        if (validated)
            field.gameObject.AddComponent<UpdateInputField>();
        return field;
    }

    /// <summary>
    /// Options are added in the given order, so Dropdown.value is the option's index. For
    /// NumQuestions, value 0 is "Any" and value 1 is "6". Dropdowns built with no options are
    /// filled later by the login scripts.
    /// </summary>
    static Dropdown Choice(string name, Transform parent, params string[] options)
    {
        Dropdown choice = Add<Dropdown>(name, parent);
        choice.captionText = Label("Label", choice.transform);
        choice.AddOptions(options.ToList());
        return choice;
    }

    /// <summary>
    /// The child label shows the button's name as its text. The click handler is optional, because
    /// some buttons, such as AcceptChanges and the mute buttons, get no listener here.
    /// </summary>
    static Button Press(string name, Transform parent, UnityAction onClick = null)
    {
        Button button = Add<Button>(name, parent);
        Label("Text", button.transform, name);
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static Image Picture(string name, Transform parent, Sprite sprite = null, bool enabled = true)
    {
        Image image = Add<Image>(name, parent);
        image.sprite = sprite;
        image.enabled = enabled;
        return image;
    }

    /// <summary>
    /// Each sprite is a blank 1x1 texture. Only its name carries meaning: IconChoices names its
    /// buttons after it, and the tests compare it, as with "Rocket" for the profile icon.
    /// </summary>
    static Sprite Art(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(.5f, .5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// The object name and the tag are both the given string, and the blank clip is named the same,
    /// so scripts can find the source by either.
    /// </summary>
    static AudioSource Sound(string tag)
    {
        AudioSource source = Add<AudioSource>(tag);
        source.tag = tag;
        source.clip = new AudioClip { name = tag };
        return source;
    }

    /// <summary>What every scene has: an EventSystem and the tagged beep and music sources.</summary>
    static void Common()
    {
        Add<EventSystem>("EventSystem");
        Sound("BeepSound");
        Sound("Music");
    }

    /// <summary>
    /// Each selectable's down link points to the next one; the loop stops at i + 1 &lt; Length, so
    /// the last keeps its default navigation. With two fields only the first gets a link, and zero
    /// or one field changes nothing.
    /// </summary>
    static void Navigate(params Selectable[] form)
    {
        for (int i = 0; i + 1 < form.Length; i++)
            form[i].navigation = new Navigation { selectOnDown = form[i + 1] };
    }

    /// <summary>Each button directly under the object also beeps through its AudioMessage.</summary>
    static void Beeps(GameObject parent)
    {
        // The AudioMessage is read once, from the parent itself, so the parent needs one before
        // this runs. Only direct children are scanned. Buttons nested deeper, such as those under
        // Options, StartScreen or EndScreen, get no beep.
        AudioMessage message = parent.GetComponent<AudioMessage>();
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            // Non-button children, such as PauseMenu or Options, return null here and are skipped.
            Button button = parent.transform.GetChild(i).GetComponent<Button>();
            if (button != null)
                button.onClick.AddListener(() => message.OnClick("click"));
        }
    }

    /// <summary>
    /// The AudioSource is added before AudioManager, so it is already on the object when the
    /// manager is attached. The object is also tagged so other scenes can look it up.
    /// </summary>
    static void SplashScreen()
    {
        Common();
        VideoPlayer player = Add<VideoPlayer>("IntroPlayer");
        player.clip = new VideoClip { name = "Intro", length = 5.0 };
        // The Skip button's handler comes from this same SplashScreenControl, fetched back from
        // the player's object.
        player.gameObject.AddComponent<SplashScreenControl>().IntroPlayer = player;
        Press("Skip", null, player.GetComponent<SplashScreenControl>().SkipIntro);
        GameObject audio = Make("AudioManager");
        audio.tag = "AudioManager";
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>();
    }

    /// <summary>
    /// The login, account creation, recovery and settings pages all share one
    /// Account_Login_Creation component. UINavigation receives its first and enter selectables for
    /// each mode at the end, after every referenced control exists.
    /// </summary>
    static void MainMenu()
    {
        Common();
        UINavigation navigation = Add<UINavigation>("UINavigation");
        // The children of ProfileDisplay are created in a fixed order: Background at 0, Icon at 1,
        // Name at 2 and Bytes at 3. The tests read the shown name and bytes through GetChild(2)
        // and GetChild(3).
        Profile profile = Add<Profile>("ProfileContainer");
        GameObject display = Make("ProfileDisplay");
        Picture("Background", display.transform);
        profile.Icon = Picture("Icon", display.transform, null, false);
        profile.Username = Label("Name", display.transform);
        profile.Tokens = Label("Bytes", display.transform);

        GameObject menu = Make("Menu");
        LoadLevel level = menu.AddComponent<LoadLevel>();
        // Scene 3 is TestPlayer and scene 2 is TestBuilder, matching the indexes in Register.
        Button play = Press("Play", menu.transform, () => level.Load(3));
        Press("Build", menu.transform, () => level.Load(2));
        Press("Exit", menu.transform, level.Exit);
        GameObject pause = Make("PauseMenu", menu.transform, false);
        menu.AddComponent<OpenMenu>().menu = pause;
        // Beeps(menu) at the end reads this AudioMessage, so it must be on the menu object.
        menu.AddComponent<AudioMessage>();
        Options(menu.transform);

        GameObject background = Make("LogInBackground");
        Account_Login_Creation login = background.AddComponent<Account_Login_Creation>();
        Transform page = background.transform;
        login.Username = Field("Username", page, true);
        login.Password = Field("Password", page, true);
        login.ErrorMessage = Label("ErrorMessage", page, "Incorrect username or password", false);
        // The navigation switches to "menu" right after VerifyAccount, whatever VerifyAccount
        // decided.
        Button enter = Press("LogIn", page, () => { login.VerifyAccount(); navigation.NewSelectables("menu"); });
        login.ProfileDisplay = display;
        // LogOut sits at the root, outside the login page, so hiding LogInBackground does not hide
        // it.
        login.LogOut = Press("LogOut", null, login.SignOut).gameObject;
        // Robot, Owl, Rocket is the order of the icon buttons in both icon lists. tempIcon is
        // Robot, which is what account creation stores when the tests choose tempIcon.
        Sprite[] icons = { Art("Robot"), Art("Owl"), Art("Rocket") };
        login.tempIcon = icons[0];

        // CreateAccountPage starts hidden, with PwPage visible inside it and SQPage hidden.
        // Showing the page therefore shows the password step first.
        login.CreateAccountPage = Make("CreateAccountPage", page, false);
        login.PwPage = Make("PwPage", login.CreateAccountPage.transform);
        Transform pw = login.PwPage.transform;
        // These fields repeat the names of the login page's Username and Password fields, so the
        // tests reach them through the component's fields rather than by name.
        login.CreatedUsername = Field("Username", pw, true);
        login.CreatedPassword = Field("Password", pw, true);
        login.ConfirmPassword = Field("ConfirmPassword", pw, true);
        IconChoices(login, icons, pw);
        login.UsernameError = Label("UsernameError", pw, "That username is taken or empty", false);
        login.PasswordError = Label("PasswordError", pw, "Passwords must match and be 1 to 32 characters", false);
        login.IconError = Label("IconError", pw, "Choose an icon", false);
        Button create = Press("Next", pw, login.CreateAccount);
        login.SQPage = Make("SQPage", login.CreateAccountPage.transform, false);
        Transform sq = login.SQPage.transform;
        // The question dropdowns start empty. LoadSecurityQuestions fills them when CreateAccount
        // is clicked.
        login.SQ1 = Choice("SQ1", sq);
        login.SQ2 = Choice("SQ2", sq);
        login.SQ3 = Choice("SQ3", sq);
        login.SA1 = Field("SA1", sq);
        login.SA2 = Field("SA2", sq);
        login.SA3 = Field("SA3", sq);
        login.SecurityQuestionError = Label("SecurityQuestionError", sq, "Choose three different questions", false);
        login.SecurityAnswerError = Label("SecurityAnswerError", sq, "Answer all three questions", false);
        Press("Finish", sq, login.FinalizeCreation);
        Press("Cancel", login.CreateAccountPage.transform, () => { login.Cancel(); navigation.NewSelectables("login"); });
        // The page is shown before the questions are loaded and the navigation changes, so the
        // dropdowns and the "create" selectables are already present.
        Press("CreateAccount", page, () =>
        {
            login.CreateAccountPage.SetActive(true);
            login.LoadSecurityQuestions();
            navigation.NewSelectables("create");
        });
        Press("SignIn", menu.transform, () => { background.SetActive(true); navigation.NewSelectables("login"); });

        login.ForgotPasswordPage = Make("ForgotPasswordPage", page, false);
        Transform forgot = login.ForgotPasswordPage.transform;
        // The recovery username field is not stored on the component. It is captured by the
        // Recover and CheckAnswers handlers and passed to each call.
        InputField recoveryName = Field("Username", forgot, true);
        login.RQ1 = Label("RQ1", forgot);
        login.RQ2 = Label("RQ2", forgot);
        login.RQ3 = Label("RQ3", forgot);
        login.RA1 = Field("RA1", forgot);
        login.RA2 = Field("RA2", forgot);
        login.RA3 = Field("RA3", forgot);
        // The answer fields start hidden, unlike the question labels.
        login.RA1.gameObject.SetActive(false);
        login.RA2.gameObject.SetActive(false);
        login.RA3.gameObject.SetActive(false);
        login.RecoveredPassword = Label("RecoveredPassword", forgot);
        login.RecoverButton = Press("Recover", forgot, () => login.LoadRecoveryQuestions(recoveryName)).gameObject;
        Press("CheckAnswers", forgot, () => login.CheckRecoveryAnswers(recoveryName));
        Press("ForgotPassword", page, login.ForgotPassword);

        login.UpdateAccountPage = Make("UpdateAccountPage", null, false);
        Transform settings = login.UpdateAccountPage.transform;
        login.UpdateAccountPassword = Press("ChangePassword", menu.transform, login.SetPasswords).gameObject;
        login.UpdateAccountIcon = Press("ChangeIcon", menu.transform, login.SetIcon).gameObject;
        login.UpdateAccountQuestions = Press("ChangeQuestions", menu.transform, login.SetQuestions).gameObject;
        // Each opener already has its own handler from Press, so that handler runs before this
        // added listener shows UpdateAccountPage. All three stay hidden until something shows them
        // for a signed-in user.
        foreach (GameObject open in new[] { login.UpdateAccountPassword, login.UpdateAccountIcon, login.UpdateAccountQuestions })
        {
            open.GetComponent<Button>().onClick.AddListener(() => login.UpdateAccountPage.SetActive(true));
            open.SetActive(false);
        }
        // The Passwords, Icons and Questions sections all start active under the hidden settings
        // page.
        login.Passwords = Make("Passwords", settings);
        login.Oldpw = Field("OldPassword", login.Passwords.transform);
        login.Newpw = Field("NewPassword", login.Passwords.transform);
        login.confirmNewpw = Field("ConfirmNewPassword", login.Passwords.transform);
        // The two password errors are stored as GameObjects, so the tests read the Text component
        // to check enabled. OldpwError holds the mismatch message and OldpwError2 the
        // wrong-password message.
        login.OldpwError = Label("OldpwError", login.Passwords.transform, "The new passwords do not match", false).gameObject;
        login.OldpwError2 = Label("OldpwError2", login.Passwords.transform, "Incorrect password", false).gameObject;
        login.Icons = Make("Icons", settings);
        // This builds a second Robot, Owl and Rocket button set under Icons, separate from the one
        // on the creation page.
        IconChoices(login, icons, login.Icons.transform);
        login.UpdateIcon = Label("IconError", login.Icons.transform, "Choose an icon", false).gameObject;
        login.Questions = Make("Questions", settings);
        Transform questions = login.Questions.transform;
        login.UpdateSQ1 = Choice("SQ1", questions);
        login.UpdateSQ2 = Choice("SQ2", questions);
        login.UpdateSQ3 = Choice("SQ3", questions);
        login.UpdateSA1 = Field("SA1", questions);
        login.UpdateSA2 = Field("SA2", questions);
        login.UpdateSA3 = Field("SA3", questions);
        login.UpdatedQuestionError = Label("QuestionError", questions, "Choose three different questions", false);
        login.UpdatedQuestionAnswerError = Label("AnswerError", questions, "Answer all three questions", false);
        login.AcceptChanges = Press("AcceptChanges", settings);
        // Hiding the page comes before Cancel, in that order.
        Press("Close", settings, () => { login.UpdateAccountPage.SetActive(false); login.Cancel(); });

        // ProfileQueryManager logs in with the Text children of the login page's fields, not with
        // separate inputs.
        ProfileQueryManager profileQuery = Add<ProfileQueryManager>("ProfileQueryManager", page);
        profileQuery.Username = login.Username.textComponent;
        profileQuery.Password = login.Password.textComponent;

        QueryManager query = Add<QueryManager>("QueryManager");
        Transform search = query.transform;
        InputField testName = Field("TestName", search, true);
        query.TestNameText = testName.textComponent;
        query.SubjectText = Field("Subject", search, true).textComponent;
        query.IDText = Field("ID", search, true).textComponent;
        query.AuthorText = Field("Author", search, true).textComponent;
        // Only the caption Text is passed on, so QueryManager sees the shown option, "Any" or a
        // question count.
        query.NumQuesText = Choice("NumQuestions", search, "Any", "6", "10", "15", "21", "28").captionText;
        query.Page = Label("Page", search, "Page 1");
        query.TestBarInfoContainer = Make("TestBars", search);
        query.TestBarPrefab = TestBarPrefab();
        // The offset is reset before FindTests, so a new search starts from the first page.
        Button find = Press("Search", search, () => { query.ResetOffSet(); query.FindTests(); });
        Press("NextPage", search, () => query.FindNext("next"));
        Press("PreviousPage", search, () => query.FindNext("prev"));
        Press("Download", search, query.DownloadTest);
        Press("Find", menu.transform, () => navigation.NewSelectables("builder"));
        // This runs after every menu child exists, because Beeps only wires buttons present at the
        // time it runs: Play, Build, Exit, SignIn, Find and the three settings openers.
        Beeps(menu);

        navigation.Login = background;
        // firstSelectable and EnterSelectable start as the login ones, matching the mode shown
        // first.
        navigation.firstSelectable = navigation.LoginFirst = login.Username;
        navigation.EnterSelectable = navigation.LoginEnter = enter;
        navigation.CreateFirst = login.CreatedUsername;
        navigation.CreateEnter = create;
        navigation.MenuFirst = play;
        navigation.BuilderFirst = testName;
        navigation.BuilderEnter = find;
        Navigate(login.Username, login.Password);
        Navigate(login.CreatedUsername, login.CreatedPassword, login.ConfirmPassword);
    }

    /// <summary>A button for each icon; a click chooses it.</summary>
    static void IconChoices(Account_Login_Creation login, Sprite[] icons, Transform parent)
    {
        // The foreach variable is fresh on each pass, so each button's closure sets its own icon.
        // The button is named after the sprite and also shows it through an added Image.
        foreach (Sprite icon in icons)
            Press(icon.name, parent, () => login.SetIcon(icon)).gameObject.AddComponent<Image>().sprite = icon;
    }

    /// <summary>
    /// The labels become children of the prefab in this order, and TestBar keeps a reference to
    /// each one.
    /// </summary>
    static GameObject TestBarPrefab()
    {
        GameObject bar = Engine.Prefab("TestBar");
        bar.AddComponent<Image>();
        bar.AddComponent<Button>();
        TestBar info = bar.AddComponent<TestBar>();
        info.TestNameText = Label("TestName", bar.transform);
        info.SubjectText = Label("Subject", bar.transform);
        info.TestSizeText = Label("TestSize", bar.transform);
        info.TimeLimitText = Label("TimeLimit", bar.transform);
        info.IDText = Label("ID", bar.transform);
        info.AttemptsText = Label("Attempts", bar.transform);
        info.AuthorText = Label("Author", bar.transform);
        return bar;
    }

    /// <summary>The volume slider and the mute buttons with their icons.</summary>
    static void Options(Transform parent)
    {
        ChangeVolume volume = Add<ChangeVolume>("Options", parent);
        volume.slider = Add<Slider>("Volume", volume.transform);
        // The slider takes AudioManager.Volume once, when the scene is built.
        volume.slider.value = AudioManager.Volume;
        volume.MuteMusic = Press("MuteMusic", volume.transform);
        volume.musicMute = Picture("Icon", volume.MuteMusic.transform);
        volume.MuteSFX = Press("MuteSFX", volume.transform);
        volume.sfxMute = Picture("Icon", volume.MuteSFX.transform);
    }

    /// <summary>A prefab button with a Text child, as the test lists use.</summary>
    static GameObject ButtonPrefab(string name, string text)
    {
        // Used for the builder's load and delete buttons and the player's test buttons. The label
        // text is empty, except "X" for deletion.
        GameObject prefab = Engine.Prefab(name);
        prefab.AddComponent<Image>();
        prefab.AddComponent<Button>();
        Label("Text", prefab.transform, text);
        return prefab;
    }

    static void TestBuilder()
    {
        Common();
        GameObject editor = Make("Editor");
        editor.AddComponent<LoadLevel>();
        Press("Back", editor.transform, () => editor.GetComponent<LoadLevel>().Load(1));
        BuildControl build = editor.AddComponent<BuildControl>();
        Transform page = editor.transform;

        // The test name is built by hand: its Text sits on the same object as the InputField
        // instead of a child. onValueChanged calls NameChanged on every edit, while the other
        // fields react only on onEndEdit.
        GameObject name = Make("TestName", page);
        build.testName = name.AddComponent<Text>();
        InputField nameField = name.AddComponent<InputField>();
        nameField.textComponent = build.testName;
        nameField.onValueChanged.AddListener(value => build.NameChanged());
        name.AddComponent<UpdateInputField>();

        // "1/6" matches the first ChangeSize option, 6 questions.
        build.questionCount = Label("QuestionCount", page, "1/6");
        build.QuestionText = Field("Question", page);
        build.CorrectAnswerText = Field("CorrectAnswer", page);
        build.WrongAnswerText1 = Field("WrongAnswer1", page);
        build.WrongAnswerText2 = Field("WrongAnswer2", page);
        build.WrongAnswerText3 = Field("WrongAnswer3", page);
        // Each handler ignores the edited string and passes the field's Text component instead.
        build.QuestionText.onEndEdit.AddListener(value => build.DescriptionChanged(build.QuestionText.textComponent));
        build.CorrectAnswerText.onEndEdit.AddListener(value => build.CorrectAnswerChange(build.CorrectAnswerText.textComponent));
        build.WrongAnswerText1.onEndEdit.AddListener(value => build.WrongAnswer1(build.WrongAnswerText1.textComponent));
        build.WrongAnswerText2.onEndEdit.AddListener(value => build.WrongAnswer2(build.WrongAnswerText2.textComponent));
        build.WrongAnswerText3.onEndEdit.AddListener(value => build.WrongAnswer3(build.WrongAnswerText3.textComponent));
        // Value offers point values 1 to 3, and Attempts offers 0 to 6.
        build.Value = Choice("Value", page, "1", "2", "3");
        build.Value.onValueChanged.AddListener(value => build.PointValue(build.Value.captionText));
        build.AttemptsInputField = Choice("Attempts", page, "0", "1", "2", "3", "4", "5", "6");
        build.AttemptText = Label("AttemptText", page);
        Dropdown size = Choice("ChangeSize", page, "6", "10", "15", "21", "28");
        size.onValueChanged.AddListener(value => build.ChangeTestSize(size.captionText));

        // The checkmark is a hidden Picture inside the TimeLimit button. The time field starts
        // hidden.
        build.checkmark = Picture("Checkmark", Press("TimeLimit", page, build.SetTimer).transform, null, false);
        build.SetTime = Field("Time", page);
        build.SetTime.gameObject.AddComponent<BuildTimerHandler>();
        build.SetTime.onEndEdit.AddListener(value => build.InputTime(build.SetTime.textComponent));
        build.SetTime.gameObject.SetActive(false);

        // Each size button runs SetTestSize and then NewImage with its own hidden highlight,
        // because listeners run in the order added. The loop variable is captured per pass, so
        // Size10 passes 10.
        foreach (int questions in new[] { 6, 10, 15, 21, 28 })
        {
            Button choose = Press("Size" + questions, page, () => build.SetTestSize(questions));
            Image highlight = Picture("Highlight", choose.transform, null, false);
            choose.onClick.AddListener(() => build.NewImage(highlight));
        }
        Press("New", page, build.CreateNewTest);
        Press("Next", page, build.Next);
        Press("Previous", page, build.Previous);
        Press("Save", page, build.Save);
        Press("Load", page, build.ActivateLoad);

        build.LoadTestButtonContainer = Make("Tests", page);
        build.LoadTestButton = ButtonPrefab("LoadTestButton", "");
        build.DeleteButton = ButtonPrefab("DeleteButton", "X");
        build.DeletePage = Make("DeletePage", page, false);
        build.ConfirmDeletionText = Label("ConfirmDeletion", build.DeletePage.transform);
        Press("Delete", build.DeletePage.transform, build.DeleteTest);

        // Share and the upload confirmation start hidden. The subject field's Text and object are
        // stored separately.
        build.Share = Press("Share", page, build.BeginUploadProcess).gameObject;
        build.Share.SetActive(false);
        build.ConfirmUpload = Make("ConfirmUpload", page, false);
        build.Confirmation = Label("Confirmation", build.ConfirmUpload.transform);
        InputField subject = Field("Subject", build.ConfirmUpload.transform, true);
        build.Subject = subject.textComponent;
        build.SubjectField = subject.gameObject;
        build.SendButton = Press("Send", build.ConfirmUpload.transform, build.UploadTest).gameObject;
    }

    static void TestPlayer()
    {
        Common();
        // These two tagged sources exist only in this scene, in addition to the ones from Common.
        AudioSource correct = Sound("CorrectSound");
        AudioSource wrong = Sound("WrongSound");
        GameObject board = Make("Board");
        board.AddComponent<LoadLevel>();
        board.AddComponent<AudioMessage>();
        Press("Back", board.transform, () => board.GetComponent<LoadLevel>().Load(1));

        Timer timer = Add<Timer>("Timer");
        timer.timeText = Label("Time", timer.transform);
        TileMap map = Add<TileMap>("TileMap");
        map.transform.localPosition = new Vector3(-49f, -114f, 0f);
        map.DescriptionContainerText = Label("Description", board.transform);
        // The gem prefab gets a Sparkle particle child and a Gray overlay made transparent with
        // Color.clear.
        GameObject gem = Engine.Prefab("Gem");
        gem.AddComponent<Image>();
        Gem gemScript = gem.AddComponent<Gem>();
        Add<ParticleSystem>("Sparkle", gem.transform);
        gemScript.grayColor = Picture("Gray", gem.transform);
        gemScript.grayColor.color = Color.clear;
        map.gemPrefab = gem;

        // GameControl and TileMap refer to each other, and the timer is shared with
        // ScoreboardControl below.
        GameControl game = board.AddComponent<GameControl>();
        map.gameControl = game;
        game.timer = timer;
        game.tileMap = map;
        game.correct = correct;
        game.incorrect = wrong;
        game.GemColors = new List<Sprite> { Art("GreenGem"), Art("BlueGem"), Art("RedGem") };
        game.StartScreen = Make("StartScreen", board.transform);
        game.TestButtonContainer = Make("Tests", game.StartScreen.transform);
        game.GemContainer = map.gameObject;
        // The Begin button and the test list sit inside StartScreen, which starts visible.
        game.TestButton = ButtonPrefab("TestButton", "");
        game.TestButton.AddComponent<SettingFilePath>();
        Press("Begin", game.StartScreen.transform, game.BeginTest);

        ScoreboardControl score = board.AddComponent<ScoreboardControl>();
        score.gameControl = game;
        score.timer = timer;
        // Four answer buttons, Answer0 to Answer3, are direct children of the board, so
        // Beeps(board) wires them.
        for (int i = 0; i < 4; i++)
            score.AnswerButtons.Add(Press("Answer" + i, board.transform).gameObject);
        score.NumOfQuesText = Label("NumberOfQuestions", board.transform);
        score.QuesAnsCorText = Label("Correct", board.transform);
        score.EndScreen = Make("EndScreen", board.transform, false);
        Transform end = score.EndScreen.transform;
        score.PercentageText = Label("Percentage", end);
        score.TokenText = Label("Bytes", end);
        score.WrongAnswers = Make("MissedQuestions", end);
        score.background = (RectTransform)score.WrongAnswers.transform;
        score.mainSlider = Add<Scrollbar>("Scrollbar", end);
        // The scrollbar's value is ignored, and Scroll is called on each change.
        score.mainSlider.onValueChanged.AddListener(value => score.Scroll());
        // Each missed-question prefab holds a Question label and an Answer label.
        score.QuestionContainer = Engine.Prefab("MissedQuestion");
        Label("Question", score.QuestionContainer.transform);
        Label("Answer", score.QuestionContainer.transform);

        SaveFile save = end.gameObject.AddComponent<SaveFile>();
        save.name = Field("ResultName", end);
        // grade is the same Percentage label that ScoreboardControl writes.
        save.grade = score.PercentageText;
        Press("Print", end, save.Print);
        // This runs last, so Back and the answer buttons beep. Buttons inside StartScreen and
        // EndScreen are not direct children of the board and do not.
        Beeps(board);
    }
}
