/*
 * Shows one test's details in a bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestBar : MonoBehaviour {

    public string TestName, Subject, TestSize, TimeLimit, Attempts, Author;
    public int ID;

    public Text TestNameText, SubjectText, TestSizeText, TimeLimitText, IDText, AttemptsText, AuthorText;

    /// <summary>
    /// Copies another bar's test name, subject, size, time limit, ID, attempts and author into this
    /// bar's fields and shows each one in its Text, converting the ID to a string.
    /// </summary>
    public void UpdateInfo(TestBar info) {
        TestNameText.text = info.TestName;
        TestName = info.TestName;

        SubjectText.text = info.Subject;
        Subject = info.Subject;

        TestSizeText.text = info.TestSize;
        TestSize = info.TestSize;

        TimeLimitText.text = info.TimeLimit;
        TimeLimit = info.TimeLimit;

        ID = info.ID;
        IDText.text = info.ID.ToString();

        Attempts = info.Attempts;
        AttemptsText.text = info.Attempts;

        Author = info.Author;
        AuthorText.text = info.Author;
    }
}
