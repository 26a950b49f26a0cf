/*
 * Drives the test-search screen: FindTests clears the container's children, asks
 * Query.AvailableTest for the page at offset, and creates one prefab bar per result. Clicking a
 * bar stores its ID in TestID, which DownloadTest later uses. FindNext moves offset by one page
 * and then reloads through FindTests. The first instance started is kept in the static instance,
 * which Query reads for the search field texts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class QueryManager : MonoBehaviour
{
    public static QueryManager instance;

    public GameObject TestBarInfoContainer;
    public GameObject TestBarPrefab;
    int offset = 0;
    int TestID = -1;

    public Text TestNameText;
    public Text SubjectText;
    public Text IDText;
    public Text NumQuesText;
    public Text Page;
    public Text AuthorText;

    private void Start()
    {
        if (instance == null)
            instance = this;
        else
            return;
    }

    public void ResetOffset()
    {
        offset = 0;
    }

    public void FindTests()
    {
        // An empty username means no one is signed in, so no search runs and the old bars stay on
        // screen.
        if (Profile.instance.accountInfo.Username == string.Empty)
        {
            return;
        }

        // Walks the children from last to first, so each index passed to GetChild still points at
        // a child.
        for (int i = TestBarInfoContainer.transform.childCount - 1; i > -1; i--)
        {
            Destroy(TestBarInfoContainer.transform.GetChild(i).gameObject);
        }

        List<TestBar> testBars = Query.AvailableTest(offset);

        foreach (TestBar result in testBars)
        {
            GameObject newTestBar = Instantiate(TestBarPrefab, TestBarInfoContainer.transform);
            newTestBar.GetComponent<TestBar>().UpdateInfo(result);
            
            /// Highlights the button on hover or select.
            ColorBlock cb = newTestBar.GetComponent<Button>().colors;
            cb.normalColor = Color.gray;
            cb.highlightedColor = new Color(0f, .53f, 1f);
            cb.pressedColor = new Color(0f, .35f, .74f);
            newTestBar.GetComponent<Button>().colors = cb;

            /// Sets the Test ID to be the one clicked.
            newTestBar.GetComponent<Button>().onClick.AddListener(() =>
            {
                SetTest();
            });

            // Bars for tests with unlimited attempts show the "∞" marker set by
            // Query.AvailableTest, drawn at font size 24.
            if (result.Attempts == "∞")
            {
                newTestBar.GetComponent<TestBar>().AttemptsText.fontSize = 24;
            }
        }
    }

    public void ResetOffSet()
    {
        offset = 0;
        Page.text = "Page " + (offset + 1);
    }

    public void FindNext(string direction)
    {
        //Changes the boolean to see if the user pressed the previous or next button then goes to the next page
        //searches for tests and puts them on the current screen.
        if (direction == "next")
        {
            // Only a full page of 7 bars, the page size Query.AvailableTest asks for, allows a
            // next page; with 4 bars the offset stays the same and FindTests reloads the same
            // page.
            if (TestBarInfoContainer.transform.childCount == 7)
            {
                offset++;
                Page.text = "Page " + (offset + 1);
            }
        }
        else
        {
            // On page 1 (offset 0) "previous" keeps the offset at 0, so it never goes below zero.
            if (offset != 0)
            {
                offset--;
                Page.text = "Page " + (offset + 1);
            }
        }
        FindTests();

    }

    public void UploadTests(string location, string name, string subject, int size, string limit, int attempts, string author)
    {
        Query.UploadTest(location, name, subject, size, limit, attempts, author);
    }

    public void DownloadTest()
    {
        // -1 means no bar has been clicked since this component was created, so nothing is
        // downloaded.
        if (TestID != -1)
            Query.DownloadTest(TestID);
    }

    void SetTest()
    {
        // Reads the ID from whichever object the event system has selected, which is the clicked
        // bar when its onClick listener runs.
        TestID = EventSystem.current.currentSelectedGameObject.GetComponent<TestBar>().ID;
    }
    
    public int CheckAttempts(string username, int testID, int maxAttempts)
    {
        return Query.CheckAttempts(username, testID, maxAttempts);
    }

    public void SendAttempt(string username, int testID, float score)
    {
        Query.UpdateAttempts(username, testID, score);
    }

}
