// The test builder (TestBuilder, scene 2) through BuildControl: listing, writing, saving, loading,
// deleting and sharing tests.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Assets.USecurity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The cases drive the builder scene through Play's clicks and typing, then check BuildControl's
/// fields, the listed rows or the encrypted files under Play.Data. All cases share one save folder,
/// so every test name comes from Play.Unique to keep it distinct.
/// </summary>
public class BuilderTests
{
    /// <summary>
    /// This is looked up again on each use, so after every Play.Load it returns the newly loaded
    /// scene's BuildControl.
    /// </summary>
    static BuildControl Build { get { return Play.Find<BuildControl>(); } }

    static InputField Field(string name) { return GameObject.Find(name).GetComponent<InputField>(); }

    static Dropdown Choice(string name) { return GameObject.Find(name).GetComponent<Dropdown>(); }

    static string Count() { return Build.questionCount.text; }

    /// <summary>
    /// A size button counts as lit when the Image on its second child is enabled. For example,
    /// Lit(10) reads Size10's child 1.
    /// </summary>
    static bool Lit(int size) { return GameObject.Find("Size" + size).transform.GetChild(1).GetComponent<Image>().enabled; }

    /// <summary>
    /// Saves live at Play.Data/folder/name.json. In these cases folder is a username, _Offline or
    /// _Downloads.
    /// </summary>
    static string PathOf(string folder, string name) { return Path.Combine(Play.Data, folder, name + ".json"); }

    /// <summary>Starts a test of this size, writes one question a slot, then names it.</summary>
    static void Write(string name, int size, params string[] questions)
    {
        // The size is picked before New, so the new test opens with that many slots.
        Play.Click("Size" + size);
        Play.Click("New");
        for (int i = 0; i < questions.Length; i++)
        {
            // The first question goes into the slot that New opens, and each later one first moves
            // on with Next, so n questions fill slots 1 to n.
            if (i > 0)
                Play.Click("Next");
            Play.Type(Field("Question"), questions[i]);
        }
        // The name is typed last, and the callers' Save uses whatever this field holds.
        Play.Type(Field("TestName"), name);
    }

    static JsonNode Saved(string folder, string name)
    {
        // Saved files are AES-encrypted text. Decrypting with the game's passphrase and parsing
        // the result gives the JSON tree that the assertions index into.
        return JsonNode.Parse(AES.Decrypt(File.ReadAllText(PathOf(folder, name)), "Knowledge"));
    }

    /// <summary>Puts a copy of the shipped basic test into this save folder.</summary>
    static void Put(string folder, string name)
    {
        Directory.CreateDirectory(Path.Combine(Play.Data, folder));
        // File.Copy throws if the target already exists, so every name passed here must be new,
        // which Play.Unique ensures.
        File.Copy(Path.Combine(Application.streamingAssetsPath, "Basic.json"), PathOf(folder, name));
    }

    static int Listed(string name)
    {
        // Counts the buttons named exactly name in the load list, so 1 means listed once and 0
        // means absent.
        return Build.LoadTestButtonContainer.GetComponentsInChildren<Button>().Count(b => b.name == name);
    }

    [Fact]
    public void ListsOwnOrOfflineAndDownloadedTests()
    {
        string offline = Play.Unique("Offline"), own = Play.Unique("Own"), download = Play.Unique("Shared");
        Put("_Offline", offline);
        // The downloaded file name carries a "-v2" suffix, yet its row is looked up below by the
        // name without it.
        Put("_Downloads", download + "-v2");
        // While signed out, offline and downloaded tests are listed and Share stays hidden.
        Play.SignOut();
        Play.Load(2);
        Assert.Equal(1, Listed(offline));
        Assert.Equal(1, Listed(download));
        Assert.False(Build.Share.activeSelf);

        string user = Play.SignIn();
        Put(user, own);
        Play.Load(2);
        // Once signed in, the user's own folder replaces _Offline in the list, while downloads
        // stay listed and Share appears.
        Assert.Equal(1, Listed(own));
        Assert.Equal(1, Listed(download));
        Assert.Equal(0, Listed(offline));
        Assert.True(Build.Share.activeSelf);
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        // GAME_SERVER is pointed at a loopback port with no server behind it, which hides Share.
        // The finally block restores the old value so later cases reach the in-process server.
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:1");
        try
        {
            Play.Load(2);
            Assert.False(Build.Share.activeSelf);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", server);
        }
    }

    [Fact]
    public void WritesATest()
    {
        Play.SignOut();
        Play.Load(2);
        // Picking a size lights its button. New then opens slot 1 of that many, shown as 1/10.
        Play.Click("Size10");
        Assert.True(Lit(10));
        Play.Click("New");
        Assert.Equal("1/10", Count());
        Play.Type(Field("Question"), "Capital of France");
        Play.Type(Field("CorrectAnswer"), "Paris");
        Play.Type(Field("WrongAnswer1"), "Rome");
        // Value is a dropdown index. The 2 set here comes back after Next and Previous, while a
        // fresh slot starts at 0.
        Choice("Value").value = 2;
        Play.Click("Next");
        Assert.Equal("2/10", Count());
        Assert.Equal("", Field("Question").text);
        Assert.Equal(0, Choice("Value").value);
        // Previous brings back every field of slot 1, so Next must have stored the slot before
        // clearing the form.
        Play.Click("Previous");
        Assert.Equal("1/10", Count());
        Assert.Equal("Capital of France", Field("Question").text);
        Assert.Equal("Paris", Field("CorrectAnswer").text);
        Assert.Equal("Rome", Field("WrongAnswer1").text);
        Assert.Equal(2, Choice("Value").value);

        // TimeLimit turns the checkmark on, and typing in Time sets allotedtime as an int at once.
        Play.Click("TimeLimit");
        Assert.True(Build.checkmark.enabled);
        Play.Type(Field("Time"), "90");
        Assert.Equal(90, Build.allotedtime);
        // ChangeSize index 2 gives 15 slots. The counter stays on slot 1 and shows the new total,
        // 1/15.
        Choice("ChangeSize").value = 2;
        Assert.Equal("1/15", Count());
        Assert.Equal(15, Build.TestSize);
        // Only one size button stays lit, so choosing Size6 turns Size10 off.
        Play.Click("Size6");
        Assert.False(Lit(10));
        Assert.True(Lit(6));
    }

    [Fact]
    public void SavesTheNamedTestEncrypted()
    {
        string user = Play.SignIn(), name = Play.Unique("Quiz");
        Play.Load(2);
        Write(name, 6, "Two plus two");
        Play.Type(Field("CorrectAnswer"), "Four");
        Play.Type(Field("WrongAnswer2"), "Five");
        // Value is saved as its index plus one, so index 1 is stored as 2. Attempts index 3 is
        // stored unchanged as 3.
        Choice("Value").value = 1;
        Play.Click("TimeLimit");
        Play.Type(Field("Time"), "45");
        Choice("Attempts").value = 3;
        Play.Click("Save");
        Assert.Equal(1, Listed(name));
        JsonNode test = Saved(user, name), question = test["CreatedTest"][0];
        Assert.Equal("Two plus two", (string)question["description"]);
        Assert.Equal("Four", (string)question["rightAnswer"]);
        // wrongAnswers is an array, and WrongAnswer2 lands at index 1.
        Assert.Equal("Five", (string)question["wrongAnswers"][1]);
        Assert.Equal(2, (int)question["value"]);
        Assert.Equal(6, (int)test["testSize"]);
        Assert.True((bool)test["TimeLimit"]);
        Assert.Equal(45, (int)test["allotedTime"]);
        Assert.Equal(3, (int)test["attempts"]);
        Assert.Equal(user, (string)test["Author"]);

        // Saving with an empty name must write nothing, so the file count in the user folder is
        // compared before and after.
        int files = Directory.GetFiles(Path.Combine(Play.Data, user)).Length;
        Play.Type(Field("TestName"), "");
        Play.Click("Save");
        Assert.Equal(files, Directory.GetFiles(Path.Combine(Play.Data, user)).Length);
    }

    [Fact]
    public void LoadsASavedTest()
    {
        string name = Play.Unique("Quiz");
        // While signed out, the save goes to _Offline.
        Play.SignOut();
        Play.Load(2);
        Write(name, 10, "First", "Second");
        Choice("Value").value = 2;
        Play.Click("TimeLimit");
        Play.Type(Field("Time"), "120");
        Choice("Attempts").value = 4;
        Play.Click("Save");

        // Reloading the scene resets the form, so whatever appears after Load comes from the file.
        Play.Load(2);
        Play.Click(GameObject.Find(name).transform);
        Play.Click("Load");
        // Three frames let the load finish before the fields are read.
        Play.Frames(3);
        Assert.Equal("First", Field("Question").text);
        Assert.Equal("1/10", Count());
        Assert.Equal(name, Build.testName.text);
        Assert.True(Build.checkmark.enabled);
        Assert.Equal("120", Field("Time").text);
        Assert.Equal(4, Choice("Attempts").value);
        Play.Click("Next");
        Assert.Equal("Second", Field("Question").text);
        // The Value set after Write applies to slot 2, because Write ended there, and it comes
        // back once slot 2 is reopened.
        Assert.Equal(2, Choice("Value").value);

        // A file whose name holds a '-' is listed by its short name and still loads.
        string copy = Play.Unique("Copy");
        Put("_Offline", copy + "-v2");
        Play.Load(2);
        // The row is reached through its label, the Text whose text is the short name. The Button
        // sits on that label's parent.
        Play.Click(Build.LoadTestButtonContainer.GetComponentsInChildren<Text>().First(t => t.text == copy).transform.parent);
        Play.Click("Load");
        Play.Frames(3);
        // The full file name, suffix included, becomes the test name, and the copied Basic test
        // opens at 1/6.
        Assert.Equal(copy + "-v2 1/6", Build.testName.text + " " + Count());

        // A test saved before any question was written loads, and its first question can be written.
        string empty = Play.Unique("Empty");
        Write(empty, 6);
        Play.Click("Save");
        Play.Click(GameObject.Find(empty).transform);
        Play.Click("Load");
        Play.Frames(3);
        Play.Type(Field("Question"), "Kept");
        Play.Click("Save");
        // Reading the file back shows that the question typed after loading was saved as the first
        // entry.
        Assert.Equal("Kept", (string)Saved("_Offline", empty)["CreatedTest"][0]["description"]);
    }

    [Fact]
    public void DeletesOwnAndDownloadedTests()
    {
        string user = Play.SignIn(), own = Play.Unique("Own"), download = Play.Unique("Shared"), gone = Play.Unique("Gone");
        Put(user, own);
        Put(user, gone);
        Put("_Downloads", download);
        Play.Load(2);
        // An own test's row has an X button (child 1); a downloaded test's row is itself the delete.
        Play.Click(GameObject.Find(own).transform.GetChild(1));
        // Clicking X opens the confirmation page with the test's name. Delete removes the file,
        // drops the row and closes the page after one frame.
        Assert.Equal("Are you sure you want to delete " + own + "?", Build.ConfirmDeletionText.text);
        Play.Click("Delete");
        Play.Frames();
        Assert.False(File.Exists(PathOf(user, own)));
        Assert.Equal(0, Listed(own));
        Assert.False(Build.DeletePage.activeSelf);

        Play.Click(GameObject.Find(download).transform);
        Play.Click("Delete");
        Play.Frames();
        Assert.False(File.Exists(PathOf("_Downloads", download)));
        Assert.Equal(0, Listed(download));

        Play.Click(GameObject.Find(gone).transform.GetChild(1));
        // The file is removed between opening the prompt and confirming. Delete then finds
        // nothing, and the prompt text changes to the not-located message with the .json name.
        File.Delete(PathOf(user, gone));
        Play.Click("Delete");
        Assert.Equal("The test, " + gone + ".json, could not be located.", Build.ConfirmDeletionText.text);
    }

    [Fact]
    public void SharesACompleteTest()
    {
        string user = Play.SignIn(), name = Play.Unique("Quiz"), part = Play.Unique("Part");
        Play.Load(2);
        // name fills all six slots while part fills only one, and Share accepts only the full
        // test.
        Write(name, 6, "A", "B", "C", "D", "E", "F");
        Play.Click("Save");
        Write(part, 6, "A");
        Play.Click("Save");
        Play.Click(GameObject.Find(part).transform);
        Play.Click("Share");
        // An incomplete test gets this message and no Send button, so it cannot be uploaded.
        Assert.Equal("The test " + part + " is not complete. Test must be completed before sharing.", Build.Confirmation.text);
        Assert.False(Build.SendButton.activeSelf);

        Play.Click(GameObject.Find(name).transform);
        Play.Click("Share");
        Assert.StartsWith("Are you sure you want to upload \"" + name + "\"", Build.Confirmation.text);
        Play.Type(Field("Subject"), "Letters");
        Play.Click("Send");
        // The server's lists are read only while holding Server.Sync, so the reads do not overlap
        // the server's own changes to them.
        lock (Play.Server.Sync)
        {
            GameServer.SharedTest shared = Play.Server.Tests.Single(t => t.TestName == name);
            Assert.Equal("Letters", shared.Subject);
            // The question count is sent as a string.
            Assert.Equal("6", shared.NumQuestions);
            Assert.Equal(user, shared.TestAuthor);
        }

        // SignIn reloads MainMenu as a new user. A search there by the test name shows the
        // uploaded test in the first result bar.
        Play.SignIn();
        Play.Type(Field("TestName"), name);
        Play.Click("Search");
        Assert.Equal(name, Play.Find<QueryManager>().TestBarInfoContainer.GetComponentInChildren<TestBar>().TestNameText.text);
    }

    [Fact]
    public void SaveKeepsTheWrittenQuestionsUpToTheSize()
    {
        string name = Play.Unique("Quiz");
        Play.SignOut();
        Play.Load(2);
        // Text typed before New survives New, so New does not clear the open question.
        Play.Type(Field("Question"), "Kept");
        Play.Click("New");
        Assert.Equal("Kept", Field("Question").text);
        // Eight questions fill slots 1 to 8 of 10, with slot 2 left blank, and the form ends on
        // slot 8.
        Write(name, 10, "A", "", "C", "D", "E", "F", "G", "H");
        // Moving ChangeSize away and then to index 0 leaves six slots, and the open slot drops
        // from 8 to the last one, 6.
        Choice("ChangeSize").value = 1;
        Choice("ChangeSize").value = 0;
        Assert.Equal("6/6", Count());
        Play.Click("Next");
        // Next on the last slot does not go past it, so one Previous lands on 5/6.
        Play.Click("Previous");
        Assert.Equal("5/6", Count());
        Play.Click("TimeLimit");
        // A time of 0 with TimeLimit on is saved as TimeLimit false.
        Play.Type(Field("Time"), "0");
        Play.Click("Save");
        // Saving twice under one name still leaves a single listed row.
        Play.Click("Save");
        JsonNode test = Saved("_Offline", name);
        // Blank questions are skipped and the rest are kept in order up to the size. That gives A
        // C D E F G, and H, the seventh one written, is left out.
        Assert.Equal("A C D E F G", string.Join(" ", test["CreatedTest"].AsArray().Select(q => (string)q["description"])));
        Assert.Equal(6, (int)test["testSize"]);
        Assert.False((bool)test["TimeLimit"]);
        Assert.Equal(1, Listed(name));
    }
}
