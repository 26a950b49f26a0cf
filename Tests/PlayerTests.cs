// Test player (TestPlayer, scene 3): listing, starting, answering, finishing, scrolling and
// printing tests made with the builder, shipped with the game or downloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.USecurity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The cases write encrypted tests straight into Play.Data with Save, open TestPlayer and start a
/// test by its list label. They answer gems through the scoreboard, then check the list, the board
/// texts and what the in-process server recorded.
/// </summary>
public class PlayerTests
{
    static GameControl Game { get { return Play.Find<GameControl>(); } }

    /// <summary>
    /// The scoreboard is reached through its static instance rather than a scene search.
    /// </summary>
    static ScoreboardControl Board { get { return ScoreboardControl.instance; } }

    /// <summary>Saves a test as the builder does: question i is "Qi" worth i % 3 + 1, its second wrong answer empty.</summary>
    static string Save(string folder, int size, int attempts = 0, int id = 0, int minutes = 0, string first = "Q0")
    {
        // Question i is worth i % 3 + 1. Six questions therefore carry 1, 2, 3, 1, 2, 3, which is
        // 12 points, and the 3-point gems are Q2 and Q5.
        string name = Play.Unique("Quiz");
        List<GemInfo> gems = new List<GemInfo>();
        for (int i = 0; i < size; i++)
            gems.Add(new GemInfo(i == 0 ? first : "Q" + i, "A" + i, new List<string> { "W" + i, "", "V" + i }, i % 3 + 1));
        // TimeLimit is true only when minutes is positive. The id ties a downloaded test to the
        // attempt records on the server.
        string json = JsonUtility.ToJson(new { CreatedTest = gems, TimeLimit = minutes > 0, testSize = size, allotedTime = minutes, attempts, id, Author = "" });
        Directory.CreateDirectory(Path.Combine(Play.Data, folder));
        // The file is encrypted with the same passphrase the builder's saves use.
        File.WriteAllText(Path.Combine(Play.Data, folder, name + ".json"), AES.Encrypt(json, "Knowledge"));
        return name;
    }

    static void Begin(string label)
    {
        // The label is the list button's name, in the form "name - attempts left". Four frames let
        // the board and gems build.
        Play.Click(label);
        Play.Click("Begin");
        Play.Frames(4);
    }

    static void Answer(Gem gem, bool right)
    {
        gem.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        // Clicking the gem opens its question. The answer picked is the first visible button whose
        // text equals the right answer when right is true, or differs from it when right is false.
        Play.Click(Board.AnswerButtons.First(b => b.activeSelf && (b.GetComponentInChildren<Text>().text == gem.rightAnswer) == right).transform);
    }

    [Fact]
    public void ListsEachPlayableTestOnceWithItsAttemptsLeft()
    {
        string user = Play.SignIn();
        string own = Save(user, 6), offline = Save("_Offline", 10), left = Save("_Downloads", 15, 3, 901);
        // odd has size 7 and blank has an empty first question. Together with spent, none of these
        // is expected in the list.
        string spent = Save("_Downloads", 6, 2, 902), odd = Save(user, 7), blank = Save(user, 6, first: "");
        lock (Play.Server.Sync)
            foreach (int id in new[] { 901, 902, 902 })
                Play.Server.Attempts.Add(new GameServer.TestAttempt { Username = user, TestID = id, AttemptNumber = 1, TestScore = "0" });
        Play.Load(3);
        string[] labels = Game.TestButtonContainer.GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text).ToArray();
        // Tests with no attempt limit show ∞, and the Basic test is listed exactly once as well.
        Assert.Single(labels, "Basic - ∞");
        Assert.Single(labels, own + " - ∞");
        Assert.Single(labels, offline + " - ∞");
        Assert.Single(labels, left + " - 2");
        Assert.DoesNotContain(labels, l => l.StartsWith(spent) || l.StartsWith(odd) || l.StartsWith(blank));
    }

    [Fact]
    public void BeginsATestMadeInTheBuilder()
    {
        Play.SignOut();
        Play.Load(2);
        BuildControl build = Play.Find<BuildControl>();
        Play.Click("Size6");
        Play.Click("New");
        string name = Play.Unique("Built");
        Play.Type(build.testName.GetComponent<InputField>(), name);
        Play.Click("TimeLimit");
        Play.Type(build.SetTime, "2");
        for (int i = 0; i < 6; i++)
        {
            Play.Type(build.QuestionText, "Question " + i);
            Play.Type(build.CorrectAnswerText, "Right " + i);
            Play.Type(build.WrongAnswerText1, "Wrong " + i);
            // Dropdown index i % 3 is saved as value i % 3 + 1, so the six questions add up to 12.
            build.Value.value = i % 3;
            Play.Click("Next");
        }
        Play.Click("Save");
        Play.Load(3);
        // Pressing Begin with no test chosen leaves the start screen open.
        Play.Click("Begin");
        Play.Frames(4);
        Assert.True(Game.StartScreen.activeSelf);
        Begin(name + " - ∞");
        GameControl game = Game;
        Assert.False(game.StartScreen.activeSelf);
        // Six distinct positions, none equal to the tile map's error value, means every gem was
        // placed on a spot of its own.
        Assert.Equal(6, game.Gems.Select(g => g.transform.position).Where(p => p != game.tileMap.positioningErrorValue).Distinct().Count());
        for (int i = 0; i < 6; i++)
        {
            Gem gem = game.Gems.Single(g => g.description == "Question " + i);
            Assert.Equal(("Right " + i, i % 3 + 1), (gem.rightAnswer, gem.value));
            // The sprite is chosen by value, so a gem worth v shows GemColors[v - 1].
            Assert.Same(game.GemColors[i % 3], gem.GetComponent<Image>().sprite);
        }
        Assert.Equal("12", Board.NumOfQuesText.text);
        // A 2-minute limit reads 1:59: once the four frames of 0.05 s have passed.
        Assert.StartsWith("1:59:", game.timer.timeText.text);
    }

    [Fact]
    public void AGemShowsItsQuestionAndAnswersAndIsClearedOrGreyed()
    {
        Play.SignOut();
        string name = Save("_Offline", 6);
        Play.Load(3);
        Begin(name + " - ∞");
        Gem right = Game.Gems[0], wrong = Game.Gems[1];
        HashSet<int> places = new HashSet<int>();
        for (int i = 0; i < 20; i++)
        {
            right.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            places.Add(Board.AnswerButtons.FindIndex(b => b.GetComponentInChildren<Text>().text == right.rightAnswer));
        }
        Assert.Equal(right.description, Game.tileMap.DescriptionContainerText.text);
        string[] shown = Board.AnswerButtons.Where(b => b.activeSelf).Select(b => b.GetComponentInChildren<Text>().text).OrderBy(t => t).ToArray();
        // The empty second wrong answer gets no button, so only three answers are shown.
        Assert.Equal(new[] { right.rightAnswer, right.wrongAnswers[0], right.wrongAnswers[2] }.OrderBy(t => t), shown);
        Assert.True(places.Count > 1);
        Answer(right, true);
        // A right answer adds the gem's value to the correct total, clears the gem's colour, and
        // plays the correct sound and the particles. A wrong answer leaves the total alone and
        // makes the grey overlay fully opaque.
        Assert.Equal(right.value.ToString(), Board.QuesAnsCorText.text);
        Assert.Equal(Color.clear, right.GetComponent<Image>().color);
        Assert.True(Game.correct.isPlaying && right.GetComponentInChildren<ParticleSystem>().isPlaying);
        Answer(wrong, false);
        Assert.Equal(right.value.ToString(), Board.QuesAnsCorText.text);
        Assert.Equal(1f, wrong.grayColor.color.a);
        Assert.True(Game.incorrect.isPlaying);
    }

    [Fact]
    public void FinishingADownloadedTestShowsTheScoreAndSendsBytesAndAttempt()
    {
        string user = Play.SignIn();
        string name = Save("_Downloads", 6, 3, 903);
        Play.Load(3);
        Begin(name + " - 3");
        foreach (Gem gem in Game.Gems.ToList())
            Answer(gem, gem.value != 3);
        Play.Frames();
        Assert.True(Board.EndScreen.activeSelf);
        Assert.Equal("50.00%", Board.PercentageText.text);
        Assert.Equal(user + " you earned 2 bytes on " + name, Board.TokenText.text);
        string[] missed = Board.WrongAnswers.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        // Each missed gem is listed as its question followed by its right answer.
        Assert.Equal(new[] { "Q2", "A2", "Q5", "A5" }, missed);
        lock (Play.Server.Sync)
        {
            // The server credits the bytes to the account and stores attempt 1 for test 903, with
            // the score as the string "50".
            Assert.Equal(2, Play.Server.Accounts.Single(a => a.Username == user).BytesCurrent);
            GameServer.TestAttempt attempt = Play.Server.Attempts.Single(a => a.Username == user);
            Assert.Equal((903, 1, "50"), (attempt.TestID, attempt.AttemptNumber, attempt.TestScore));
        }
    }

    [Fact]
    public void RunningOutOfTimeEndsTheTest()
    {
        Play.SignOut();
        string name = Save("_Offline", 6, minutes: 1);
        Play.Load(3);
        Begin(name + " - ∞");
        // One 3-point gem out of 12 points gives 25.00%.
        Answer(Game.Gems.First(g => g.value == 3), true);
        // After one 40-second frame the 60-second limit has not run out. Two more frames pass it,
        // the clock reads 0:00:00 and the end screen opens.
        Play.Frames(1, 40f);
        Assert.False(Board.EndScreen.activeSelf);
        Play.Frames(2, 40f);
        Assert.Equal("0:00:00", Game.timer.timeText.text);
        Assert.True(Board.EndScreen.activeSelf);
        Assert.Equal("25.00%", Board.PercentageText.text);
        Assert.Equal("You earned 1 byte on " + name, Board.TokenText.text);
        // The five unanswered gems each list a question and an answer, which makes ten texts.
        Assert.Equal(10, Board.WrongAnswers.GetComponentsInChildren<Text>().Length);
    }

    [Fact]
    public void TheScrollbarMovesTheMissedQuestions()
    {
        Play.SignOut();
        Play.Load(3);
        Begin("Basic - ∞");
        foreach (Gem gem in Game.Gems.ToList())
            Answer(gem, gem.value == 3);
        Play.Frames();
        float start = Board.background.localPosition.y;
        Board.mainSlider.value = 0.5f;
        // Slider 0.5 moves the list by 0.5 × 60 × 5, which is 150 units.
        Assert.Equal(start + 0.5f * 60 * 5, Board.background.localPosition.y);
    }

    [Fact]
    public void PrintSavesTheScreenOnTheDesktopWhenNamed()
    {
        // made records whether the desktop folder was missing beforehand, so a folder created here
        // is deleted at the end.
        bool made = !Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.DoNotVerify));
        string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.Create);
        Play.Load(3);
        SaveFile save = Board.EndScreen.GetComponent<SaveFile>();
        string name = Play.Unique("Result"), file = Path.Combine(desktop, name + ".png");
        int before = Directory.GetFiles(desktop).Length;
        // With the name field empty, Print adds no file. Once a name is typed, it writes name.png
        // to the desktop.
        save.Print();
        Assert.Equal(before, Directory.GetFiles(desktop).Length);
        Play.Type(save.name, name);
        save.Print();
        Assert.True(File.Exists(file));
        File.Delete(file);
        if (made)
            Directory.Delete(desktop);
    }
}
