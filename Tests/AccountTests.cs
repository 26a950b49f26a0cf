// The account pages in MainMenu, through the server stand-in.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GameServer;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test makes its accounts with Play.Unique names, so tests that share the server's data do
/// not collide. Each read or write of the server's lists takes Play.Server.Sync.
/// </summary>
public class AccountTests
{
    // Adds an account to the server's data, with answers to questions 1 to 3.
    static string Account(string password, int bytes = 0, params string[] answers)
    {
        string user = Play.Unique("member");
        lock (Play.Server.Sync)
        {
            // The password is stored through Play.Hidden, the same form the tests later compare
            // Stored(user).Password against.
            Play.Server.Accounts.Add(new Account { Username = user, Password = Play.Hidden(password), BytesCurrent = bytes, IconName = "Owl" });
            // Answer i goes to question ID i + 1, so "Rex", "Paris" and "Dune" answer questions 1,
            // 2 and 3.
            for (int i = 0; i < answers.Length; i++)
                Play.Server.SecurityAnswers.Add(new SecurityAnswer { Username = user, QuestionID = i + 1, Answer = Play.Hidden(answers[i]) });
        }
        return user;
    }

    static Account Stored(string user)
    {
        lock (Play.Server.Sync)
            return Play.Server.Accounts.FirstOrDefault(a => a.Username == user);
    }

    static string Answers(string user)
    {
        lock (Play.Server.Sync)
            return string.Join(" ", Play.Server.SecurityAnswers.Where(a => a.Username == user).Select(a => a.QuestionID + a.Answer));
    }

    static string Hidden(int q1, int q2, int q3)
    {
        // This builds the expected Answers string for Rex, Paris and Dune at the given question
        // IDs.
        return q1 + Play.Hidden("Rex") + " " + q2 + Play.Hidden("Paris") + " " + q3 + Play.Hidden("Dune");
    }

    static void Fill(InputField[] fields, params string[] texts)
    {
        // The number of fields drives the loop, so texts needs at least that many entries.
        for (int i = 0; i < fields.Length; i++)
            Play.Type(fields[i], texts[i]);
    }

    /// <summary>
    /// Child 2 of ProfileDisplay is the Name label and child 3 the Bytes label, as MainMenu creates
    /// them.
    /// </summary>
    static string Shown(int child) { return Play.Login().ProfileDisplay.transform.GetChild(child).GetComponent<Text>().text; }

    static Image Icon() { return Play.Login().ProfileDisplay.transform.GetChild(1).GetComponent<Image>(); }

    // Shows the login panel with SignIn (its fields' rules start) and logs in.
    static Account_Login_Creation LogIn(string user, string password)
    {
        Account_Login_Creation login = Play.Login();
        Play.Click("SignIn");
        Play.Frames();
        Fill(new[] { login.Username, login.Password }, user, password);
        Play.Click("LogIn");
        return login;
    }

    /// <summary>
    /// The recovery page's Username field is its first InputField, so it is found without a stored
    /// reference.
    /// </summary>
    static InputField RecoveryName() { return Play.Login().ForgotPasswordPage.GetComponentInChildren<InputField>(); }

    [Fact]
    public void LogInShowsTheProfile()
    {
        string user = Account("key1", 7);
        Play.SignOut();
        Play.Load(1);
        // When signed out, the login panel is hidden after MainMenu loads, until SignIn is
        // clicked.
        Assert.False(Play.Login().gameObject.activeSelf);
        Account_Login_Creation login = LogIn(user, "key1");
        Assert.Equal(user, Shown(2));
        Assert.Equal("Bytes: 7", Shown(3));
        Assert.True(Icon().enabled && Icon().sprite != null);
        Assert.False(login.gameObject.activeSelf);
    }

    [Fact]
    public void LogInAndRecoveryRefuseWrongDetailsAndNoServer()
    {
        string user = Account("key1", 0, "Rex", "Paris", "Dune");
        // The first pass tries an existing user with the wrong password "key2"; the second tries
        // an unknown user with "key1".
        foreach (string name in new[] { user, Play.Unique("nobody") })
        {
            Play.SignOut();
            Assert.True(LogIn(name, name == user ? "key2" : "key1").ErrorMessage.enabled);
            Assert.Equal("", Profile.instance.accountInfo.Username);
        }
        Account_Login_Creation login = Play.Login();
        login.ForgotPassword();
        Play.Type(RecoveryName(), Play.Unique("nobody"));
        login.LoadRecoveryQuestions(RecoveryName());
        Assert.Equal("Incorrect username provided.", login.RecoveredPassword.text);
        Play.Type(RecoveryName(), user);
        // Only the third answer differs ("Dun" against "Dune"), so the answers are rejected and
        // the stored password stays key1.
        Fill(new[] { login.RA1, login.RA2, login.RA3 }, "Rex", "Paris", "Dun");
        login.CheckRecoveryAnswers(RecoveryName());
        Assert.Equal("Incorrect answers provided.", login.RecoveredPassword.text);
        Assert.Equal(Play.Hidden("key1"), Stored(user).Password);
        // Port 0 makes the listener take a free port. The listener is stopped once the port is
        // read, so GAME_SERVER points at a port with nothing listening. The old value is restored
        // in finally.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port);
        probe.Stop();
        try
        {
            foreach (Action act in new Action[] { () => LogIn(user, "key1"), login.ForgotPassword, login.LoadSecurityQuestions })
            {
                // Clearing the text first means each assert sees the message set by that action,
                // not one left over from the previous pass.
                login.ErrorMessage.text = "";
                act();
                Assert.Equal("No connection could be established", login.ErrorMessage.text);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", server);
        }
    }

    [Fact]
    public void CreateAccountStoresItWithItsAnswers()
    {
        string user = Play.Unique("maker");
        Play.SignOut();
        Account_Login_Creation login = Play.Login();
        Play.Click("SignIn");
        Play.Click("CreateAccount");
        foreach (Dropdown list in new[] { login.SQ1, login.SQ2, login.SQ3 })
            Assert.Equal(Server.SecurityQuestions, list.options.Select(o => o.text));
        Fill(new[] { login.CreatedUsername, login.CreatedPassword, login.ConfirmPassword }, user, "pass1", "pass1");
        login.SetIcon(login.tempIcon);
        login.CreateAccount();
        Assert.True(login.SQPage.activeSelf && !login.PwPage.activeSelf);
        // SQ1 stays at index 0, and question IDs are indexes plus one, so indexes 0, 1 and 4 store
        // IDs 1, 2 and 5.
        login.SQ2.value = 1;
        login.SQ3.value = 4;
        Fill(new[] { login.SA1, login.SA2, login.SA3 }, "Rex", "Paris", "Dune");
        login.FinalizeCreation();
        Assert.False(login.CreateAccountPage.activeSelf);
        // tempIcon is the Robot sprite, so Robot is the stored icon name.
        Assert.Equal(Play.Hidden("pass1") + " Robot", Stored(user).Password + " " + Stored(user).IconName);
        Assert.Equal(Hidden(1, 2, 5), Answers(user));
        LogIn(user, "pass1");
        Assert.Equal(user, Shown(2));
    }

    [Fact]
    public void CreateAccountChecksItsRules()
    {
        string taken = Account("key1");
        string user = Play.Unique("maker");
        Play.SignOut();
        Account_Login_Creation login = Play.Login();
        login.LoadSecurityQuestions();
        foreach (string name in new[] { taken, "" })
        {
            Play.Type(login.CreatedUsername, name);
            login.CreateAccount();
            Assert.True(login.UsernameError.enabled);
        }
        string a32 = new string('a', 32);
        // Each pair splits into username, password and confirmation. "abc abd" does not match, " "
        // gives two empty passwords, and two 33-character passwords are too long. Only the two
        // 32-character passwords, a pair of length 65, pass.
        foreach (string pair in new[] { "abc abd", " ", a32 + "a " + a32 + "a", a32 + " " + a32 })
        {
            Fill(new[] { login.CreatedUsername, login.CreatedPassword, login.ConfirmPassword }, (user + " " + pair).Split(' '));
            login.CreateAccount();
            Assert.False(login.UsernameError.enabled);
            Assert.Equal(pair.Length != 65, login.PasswordError.enabled);
        }
        // No icon has been chosen yet, so the last CreateAccount shows the icon error.
        Assert.True(login.IconError.enabled);
        login.SetIcon(login.tempIcon);
        login.CreateAccount();
        Assert.True(login.SQPage.activeSelf);
        Fill(new[] { login.SA1, login.SA2, login.SA3 }, "a", "b", "c");
        // With SQ1 and SQ3 still at index 0, two questions repeat. Setting SQ3 to 2 then makes all
        // three different, so the blank SA2 becomes the only remaining error.
        login.SQ2.value = 1;
        login.FinalizeCreation();
        Assert.True(login.SecurityQuestionError.enabled);
        login.SQ3.value = 2;
        Play.Type(login.SA2, "");
        login.FinalizeCreation();
        Assert.True(login.SecurityAnswerError.enabled);
        Assert.Null(Stored(user));
    }

    [Fact]
    public void ForgotPasswordGivesANewPasswordThatLogsIn()
    {
        string user = Account("key1", 0, "Rex", "Paris", "Dune");
        Play.SignOut();
        Account_Login_Creation login = Play.Login();
        login.ForgotPassword();
        Assert.True(login.ForgotPasswordPage.activeSelf);
        Play.Type(RecoveryName(), user);
        login.LoadRecoveryQuestions(RecoveryName());
        // The account's answers are for questions 1 to 3, so the first three questions are shown.
        Assert.Equal(Server.SecurityQuestions.Take(3), new[] { login.RQ1.text, login.RQ2.text, login.RQ3.text });
        Fill(new[] { login.RA1, login.RA2, login.RA3 }, "Rex", "Paris", "Dune");
        login.CheckRecoveryAnswers(RecoveryName());
        Assert.Matches("^Your new password is \".{8}\"\\.$", login.RecoveredPassword.text);
        // "Your new password is \"" is 22 characters long, so the new password starts at index 22
        // and spans 8 characters.
        string password = login.RecoveredPassword.text.Substring(22, 8);
        Assert.Equal(Play.Hidden(password), Stored(user).Password);
        LogIn(user, password);
        Assert.Equal(user, Shown(2));
    }

    [Fact]
    public void ChangePasswordStoresTheNewOne()
    {
        string user = Play.SignIn("secret");
        Account_Login_Creation login = Play.Login();
        Play.Click("ChangePassword");
        Fill(new[] { login.Oldpw, login.Newpw, login.confirmNewpw }, "secret", "better", "better");
        Play.Click("AcceptChanges");
        Assert.Equal(Play.Hidden("better"), Stored(user).Password);
    }

    [Fact]
    public void ChangeIconStoresAndShowsIt()
    {
        string user = Play.SignIn();
        Play.Click("ChangeIcon");
        Play.Click("Rocket");
        Play.Click("AcceptChanges");
        Assert.Equal("Rocket", Stored(user).IconName);
        Assert.Equal("Rocket", Icon().sprite.name);
    }

    [Fact]
    public void ChangeQuestionsStoresThem()
    {
        string user = Play.SignIn();
        Account_Login_Creation login = Play.Login();
        Play.Click("ChangeQuestions");
        Assert.Equal(Server.SecurityQuestions, login.UpdateSQ3.options.Select(o => o.text));
        // Indexes 2, 3 and 4 become question IDs 3, 4 and 5.
        login.UpdateSQ1.value = 2;
        login.UpdateSQ2.value = 3;
        login.UpdateSQ3.value = 4;
        Fill(new[] { login.UpdateSA1, login.UpdateSA2, login.UpdateSA3 }, "Rex", "Paris", "Dune");
        Play.Click("AcceptChanges");
        Assert.Equal(Hidden(3, 4, 5), Answers(user));
    }

    [Fact]
    public void SettingsRefuseBadPasswordsNoIconAndBadQuestions()
    {
        string user = Play.SignIn("secret");
        Account_Login_Creation login = Play.Login();
        Play.Click("ChangePassword");
        Fill(new[] { login.Oldpw, login.Newpw, login.confirmNewpw }, "secrets", "better", "better");
        Play.Click("AcceptChanges");
        Assert.True(login.OldpwError2.GetComponent<Text>().enabled);
        // Newpw keeps "better" from the first Fill, so only the confirmation changes, to "bette",
        // and the passwords no longer match.
        Fill(new[] { login.Oldpw, login.confirmNewpw }, "secret", "bette");
        Play.Click("AcceptChanges");
        Assert.True(login.OldpwError.GetComponent<Text>().enabled);
        Assert.Equal(Play.Hidden("secret"), Stored(user).Password);
        Play.Click("ChangeIcon");
        Play.Click("AcceptChanges");
        Assert.True(login.UpdateIcon.GetComponent<Text>().enabled);
        Assert.Equal("Owl", Stored(user).IconName);
        Play.Click("ChangeQuestions");
        Fill(new[] { login.UpdateSA1, login.UpdateSA2, login.UpdateSA3 }, "a", "b", "c");
        // SQ1 and SQ2 are both still at index 0, so the questions repeat. After SQ2 is set to 2,
        // the indexes are 0, 2 and 1, and the blank SA1 leaves only the answer error.
        login.UpdateSQ3.value = 1;
        Play.Click("AcceptChanges");
        Assert.True(login.UpdatedQuestionError.enabled);
        login.UpdateSQ2.value = 2;
        Play.Type(login.UpdateSA1, "");
        Play.Click("AcceptChanges");
        Assert.True(login.UpdatedQuestionAnswerError.enabled);
        Assert.Equal("", Answers(user));
    }

    [Fact]
    public void SignOutEmptiesTheProfile()
    {
        Play.SignIn();
        Account_Login_Creation login = Play.Login();
        Play.Click("LogOut");
        // The five parts concatenated equal "Bytes: 0" only if the username, the shown name and
        // both login fields are all empty and the Bytes label shows 0.
        Assert.Equal("Bytes: 0", Profile.instance.accountInfo.Username + Shown(2) + login.Username.text + login.Password.text + Shown(3));
        Assert.False(login.LogOut.activeSelf || login.UpdateAccountPassword.activeSelf || login.UpdateAccountIcon.activeSelf || login.UpdateAccountQuestions.activeSelf);
    }

    [Fact]
    public void MainMenuShowsTheSignedInUserAgain()
    {
        string user = Play.SignIn();
        Play.Load(2);
        // Leaving for TestBuilder and returning rebuilds MainMenu, which must show the still
        // signed-in user again.
        Play.Load(1);
        Assert.Equal(user, Shown(2));
        Assert.True(Play.Login().ProfileDisplay.activeSelf && Play.Login().LogOut.activeSelf);
        Play.SignOut();
        Play.Load(1);
        Assert.False(Play.Login().ProfileDisplay.activeSelf || Play.Login().LogOut.activeSelf);
    }

    [Fact]
    public void ProfileQueryManagerLogsInWithItsTexts()
    {
        string user = Account("key1", 9);
        Play.SignOut();
        Fill(new[] { Play.Login().Username, Play.Login().Password }, user, "key1");
        // Login reads the Text children of the login fields, which Scenes wired into
        // ProfileQueryManager, so filling those fields is enough.
        Play.Login().GetComponentInChildren<ProfileQueryManager>().Login();
        Assert.Equal(user, Profile.instance.accountInfo.Username);
        Assert.Equal(9, Profile.instance.accountInfo.Tokens);
    }
}
