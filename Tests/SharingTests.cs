// Shared tests in MainMenu through QueryManager, Query and the server stand-in: search,
// download and attempts.
using System;
using System.IO;
using System.Linq;
using Assets.USecurity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test signs in and talks to Play.Server, so every read of the server's lists is done under
/// Play.Server.Sync.
/// </summary>
public class SharingTests
{
    /// <summary>Shares the shipped basic test by the game's upload; returns its ID.</summary>
    static int Share(string name, string subject = "Maths", int size = 6, int attempts = 0, string author = "Ann")
    {
        QueryManager.instance.UploadTests(Path.Combine(Application.streamingAssetsPath, "Basic.json"), name, subject, size, "No", attempts, author);
        // Last is needed because some names are shared again on each run (Algebra, Birds,
        // Castles), and it picks the row just added.
        lock (Play.Server.Sync)
            return Play.Server.Tests.Last(t => t.TestName == name).TestID;
    }

    static void Type(string field, string text)
    {
        // Picks the input field by its GameObject name among QueryManager's children, so
        // "Subject", "TestName", "Author" and "ID" must match those object names.
        Play.Type(Play.Find<QueryManager>().GetComponentsInChildren<InputField>().First(f => f.name == field), text);
    }

    static TestBar[] Bars()
    {
        return Play.Find<QueryManager>().TestBarInfoContainer.GetComponentsInChildren<TestBar>();
    }

    /// <summary>Clicks a search button, runs the frame that ends the old rows, and reads the names shown.</summary>
    static string[] Search(string button = "Search")
    {
        Play.Click(button);
        // The extra frame lets the rows of the previous search be removed before they are counted.
        Play.Frames();
        return Bars().Select(b => b.TestNameText.text).ToArray();
    }

    static string[] Named(string prefix, params int[] numbers)
    {
        // Named("XTest", 8, 9) gives { "XTest8", "XTest9" }.
        return numbers.Select(n => prefix + n).ToArray();
    }

    [Fact]
    public void SearchListsSevenSharedTestsAPageAndPagesThroughThem()
    {
        Play.SignIn();
        string subject = Play.Unique("Pages") + "z";
        // Nine tests with seven to a page leave two on page 2.
        for (int i = 1; i <= 9; i++)
            Share(subject + "Test" + i, subject);
        Type("Subject", subject);
        Text page = Play.Find<QueryManager>().Page;

        Assert.Equal(Named(subject + "Test", 1, 2, 3, 4, 5, 6, 7), Search());
        Assert.Equal(Named(subject + "Test", 8, 9), Search("NextPage"));
        // Pressing NextPage on the last page keeps the same two rows and stays on "Page 2".
        Assert.Equal(Named(subject + "Test", 8, 9), Search("NextPage"));
        Assert.Equal("Page 2", page.text);
        Assert.Equal(Named(subject + "Test", 1, 2, 3, 4, 5, 6, 7), Search("PreviousPage"));
        Assert.Equal("Page 1", page.text);
        // After moving to page 2, the plain Search button brings back a full first page and "Page
        // 1".
        Search("NextPage");
        Assert.Equal(7, Search().Length);
        Assert.Equal("Page 1", page.text);
        Search("NextPage");
        // Calling ResetOffset before FindTests directly also starts again from the first seven.
        Play.Find<QueryManager>().ResetOffset();
        Play.Find<QueryManager>().FindTests();
        Play.Frames();
        Assert.Equal(7, Bars().Length);
    }

    [Fact]
    public void DownloadSavesTheClickedTestWithItsID()
    {
        Play.SignIn();
        string name = Play.Unique("Download") + "z";
        int id = Share(name);
        Type("TestName", name);
        Search();
        Play.Click(Bars().Single());
        Play.Click("Download");

        // Downloads are kept AES-encrypted under "_Downloads" with the key "Knowledge", so the
        // text is decrypted before it is checked.
        string saved = AES.Decrypt(File.ReadAllText(Path.Combine(Play.Data, "_Downloads", name + ".json")), "Knowledge");
        // The trailing comma keeps an ID of 12 from matching a saved ID of 123.
        Assert.Contains("\"id\":" + id + ",", saved);
    }

    [Fact]
    public void SendAttemptLowersTheAttemptsLeft()
    {
        string user = Play.SignIn();
        // With a total of 3 and no attempts, 3 are left; one sent attempt leaves 2, and the score
        // 75f is stored as "75".
        Assert.Equal(3, QueryManager.instance.CheckAttempts(user, 4, 3));
        QueryManager.instance.SendAttempt(user, 4, 75f);
        Assert.Equal(2, QueryManager.instance.CheckAttempts(user, 4, 3));
        lock (Play.Server.Sync)
            Assert.Equal("75", Play.Server.Attempts.Single(a => a.Username == user && a.TestID == 4).TestScore);
    }

    [Fact]
    public void SearchFiltersByEachFieldAlsoAfterMainMenuLoadsAgain()
    {
        Play.SignIn();
        string author = Play.Unique("Author") + "z";
        Share("Algebra", "Maths", 6, 0, author);
        Share("Birds", "Nature", 10, 0, author);
        int castles = Share("Castles", "History", 6, 0, author);
        Type("Author", author);
        Assert.Equal(new[] { "Algebra", "Birds", "Castles" }, Search());
        Type("TestName", "Birds");
        Assert.Equal(new[] { "Birds" }, Search());
        Type("TestName", "");
        Type("Subject", "History");
        Assert.Equal(new[] { "Castles" }, Search());
        Type("Subject", "");
        // The size filter is the first Dropdown; setting its value back to 0 lets the next
        // searches ignore size again.
        Dropdown size = Play.Find<QueryManager>().GetComponentInChildren<Dropdown>();
        size.value = size.options.FindIndex(o => o.text == "10");
        Assert.Equal(new[] { "Birds" }, Search());
        size.value = 0;
        Type("ID", castles.ToString());
        Assert.Equal(new[] { "Castles" }, Search());
        // An ID of "0" gives all three rows, so it does not filter.
        Type("ID", "0");
        Assert.Equal(3, Search().Length);

        // Reloading scene 1 checks that the filters still work on a fresh QueryManager.
        Play.Load(1);
        Type("Author", author);
        Type("TestName", "Algebra");
        Assert.Equal(new[] { "Algebra" }, Search());
    }

    [Fact]
    public void SearchNeedsASignedInUserAndShowsUnlimitedAttempts()
    {
        Play.SignIn();
        string name = Play.Unique("Attempts") + "z";
        Share(name + "Free", "Maths", 6, 0);
        Share(name + "Three", "Maths", 6, 3);
        Type("TestName", name);
        Search();
        // A total of 0 is shown as "∞" at font size 24, and a limited count as its number at size
        // 14.
        Assert.Equal(new[] { "∞", "3" }, Bars().Select(b => b.AttemptsText.text));
        Assert.Equal(new[] { 24, 14 }, Bars().Select(b => b.AttemptsText.fontSize));

        Play.SignOut();
        Type("TestName", name);
        Assert.Empty(Search());
    }

    [Fact]
    public void AttemptsSkipTheBasicTestAndStopAtSix()
    {
        string user = Play.SignIn();
        QueryManager query = QueryManager.instance;
        // Test IDs 0 and -1 are never recorded, and of seven sends to test 9 only attempts 1 to 6
        // are kept, leaving 0 of 6.
        query.SendAttempt(user, 0, 50f);
        query.SendAttempt(user, -1, 50f);
        for (int i = 0; i < 7; i++)
            query.SendAttempt(user, 9, 50f);

        lock (Play.Server.Sync)
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Play.Server.Attempts.Where(a => a.Username == user && a.TestID == 9).Select(a => a.AttemptNumber));
        Assert.Equal(0, query.CheckAttempts(user, 9, 6));
        lock (Play.Server.Sync)
            Assert.DoesNotContain(Play.Server.Attempts, a => a.Username == user && a.TestID <= 0);
    }

    [Fact]
    public void DownloadNeedsAChosenTestStaysInDownloadsAndFailsQuietlyWithoutTheServer()
    {
        string user = Play.SignIn();
        string name = Play.Unique("Escape") + "z";
        // A name beginning with "../" must not lead the download to write outside "_Downloads".
        Share("../" + name);
        Share(name + "Kept");
        Type("TestName", name);
        Search();
        // Download is pressed before any row is chosen; the test only goes on if this does nothing
        // harmful.
        Play.Click("Download");
        Play.Click(Bars()[0]);
        Play.Click("Download");
        Assert.False(File.Exists(Path.Combine(Play.Data, name + ".json")));

        Play.Click(Bars()[1]);
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        // Port 1 on the loopback address has no server, so every request from the game fails.
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:1");
        try
        {
            Play.Click("Download");
            Assert.Empty(Search());
            // With the server unreachable, CheckAttempts gives back the full total of 3.
            Assert.Equal(3, QueryManager.instance.CheckAttempts(user, 5, 3));
        }
        finally
        {
            // GAME_SERVER is restored even if an assertion fails, so the other tests still reach
            // the server.
            Environment.SetEnvironmentVariable("GAME_SERVER", server);
        }
        Assert.False(File.Exists(Path.Combine(Play.Data, "_Downloads", name + "Kept.json")));
    }
}
