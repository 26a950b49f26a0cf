using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.USecurity;

public static class Query
{
    static QueryManager queryManager { get { return QueryManager.instance; } }

    /// <summary>
    /// Performs a query to find avaiable tests that match the search criteria. Search criteria is not required. Will parse the results of the MySql query into TestBar List.
    /// </summary>
    /// <param name="offset">Used for organizing the data on how many pages of tests is currently being displayed.(For purposes of limiting the query search).</param>
    /// <returns></returns>
    public static List<TestBar> AvailableTest(int offset)
    { 
        List<TestBar> testBars = new List<TestBar>();

        string url = "http://games.example/queries/pok/searchTests.php";
        int searchLimit = 7;
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
        {
     /* OFFSET */ { DBColumn.offset, (searchLimit * offset).ToString() },
      /* LIMIT */ { DBColumn.pageItemListLimit, searchLimit.ToString() },
        };

        if (queryManager.TestNameText.text != string.Empty)
            dictRequest.Add(DBColumn.testName, "%" + queryManager.TestNameText.text + "%");

        if (queryManager.SubjectText.text != string.Empty)
            dictRequest.Add(DBColumn.subject, "%" + queryManager.SubjectText.text + "%");

        if (queryManager.NumQuesText.text != "Any")
            dictRequest.Add(DBColumn.numQuestions, queryManager.NumQuesText.text);

        if (queryManager.IDText.text != string.Empty && queryManager.IDText.text != "0")
            dictRequest.Add(DBColumn.testID, queryManager.IDText.text);

        if (queryManager.AuthorText.text != string.Empty)
            dictRequest.Add(DBColumn.testAuthor, "%" + queryManager.AuthorText.text + "%");

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);
        using (WWW w = new WWW(url, form))
        {
            /// Wait for the connection to process.
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogError("The web server returned an error: " + w.error);
                return testBars;
            }

            Dictionary<string, Dictionary<string, string>> results = JSON.Deserialize(typeof(Dictionary<string, Dictionary<string, string>>), w.text) as Dictionary<string, Dictionary<string, string>>;

            if (results == null)
            {
                Debug.LogError("Failed to parse result from web server.");
                return testBars;
            }

            string resultTestID = WWWUtility.GetColumnString(DBColumn.testID);
            string resultTestName = WWWUtility.GetColumnString(DBColumn.testName);
            string resultTestSubject = WWWUtility.GetColumnString(DBColumn.subject);
            string resultTestSize = WWWUtility.GetColumnString(DBColumn.numQuestions);
            string resultTestLimit = WWWUtility.GetColumnString(DBColumn.timeLimit);
            string resultTotalAttempts = WWWUtility.GetColumnString(DBColumn.totalAttempts);
            string resultTestAuthor = WWWUtility.GetColumnString(DBColumn.testAuthor);
            foreach (string key in results.Keys)
            {
                TestBar newResult = new TestBar();
                newResult.TestName = results[key][resultTestName];
                newResult.ID = int.Parse(results[key][resultTestID]);
                newResult.Subject = results[key][resultTestSubject];
                newResult.TestSize = results[key][resultTestSize];
                newResult.TimeLimit = results[key][resultTestLimit];
                newResult.Author = results[key][resultTestAuthor];

                if (int.Parse(results[key][resultTotalAttempts]) == 0)
                    newResult.Attempts = "∞";
                else
                    newResult.Attempts = results[key][resultTotalAttempts];
                testBars.Add(newResult);
            }
        }

        return testBars;
    }
    /// <summary>
    /// Performs a query to upload a test to our "Test Database". 
    /// </summary>
    /// <param name="datapath">File path where the test exists currently on the user's computer.</param>
    /// <param name="testName">The name of the test.</param>
    /// <param name="subject">The test subject.</param>
    /// <param name="NumberOfQuestions">How many questions are contained within the test.</param>
    /// <param name="timeLimit">How long the user should have to take the test.</param>
    /// <param name="attempts">How many attempts the user should have to take the test.</param>
    /// <param name="author">Who created the test.</param>
    /// <returns></returns>
    public static bool UploadTest(string datapath, string testName, string subject, int NumberOfQuestions, string timeLimit, int attempts, string author)
    {
        string test = File.ReadAllText(datapath);

        string url = "http://games.example/queries/pok/uploadTest.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
        {
            { DBColumn.testData, test },
            { DBColumn.testName, testName },
            { DBColumn.subject, subject },
            { DBColumn.numQuestions, NumberOfQuestions.ToString() },
            { DBColumn.timeLimit, timeLimit },
            { DBColumn.totalAttempts, attempts.ToString() },
            { DBColumn.testAuthor, author }
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);

        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            return WWWUtility.GetBooleanResult(w);
        }
    }

    /// <summary>
    /// Performs a query to download a test from the server to the user's computer.
    /// </summary>
    /// <param name="IDNumber">Which test ID does the user want to download?</param>
    public static void DownloadTest(int IDNumber)
    {
        string url = "http://games.example/queries/pok/downloadTest.php";

        string path = Application.persistentDataPath + "/_Downloads/";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
        {
            { DBColumn.testID, IDNumber.ToString() }
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);

        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogError("The web server returned an error: " + w.error);
                return;
            }

            Dictionary<string, string> results = JSON.Deserialize(typeof(Dictionary<string, string>), w.text) as Dictionary<string, string>;

            if (results == null)
            {
                Debug.LogError("Failed to parse result from web server.");
                return;
            }

            string resultTestData = WWWUtility.GetColumnString(DBColumn.testData);
            string resultTestName = WWWUtility.GetColumnString(DBColumn.testName);
            string testName = results[resultTestName];
            string test = results[resultTestData];
            byte[] binTest = Convert.FromBase64String(test);


            string filePath = path + testName + ".json";
            if (!Path.GetFullPath(filePath).StartsWith(Path.GetFullPath(path), StringComparison.Ordinal))
            {
                Debug.LogError("Invalid test name received from web server.");
                return;
            }

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            FileStream data = File.Create(filePath);
            BinaryWriter writer = new BinaryWriter(data);
            writer.Write(binTest);
            writer.Close();

            string fileString = File.ReadAllText(filePath);
            string decryptFileString = Assets.USecurity.AES.Decrypt(fileString, "Knowledge");
            PlayerData dataToWrite = JsonUtility.FromJson<PlayerData>(decryptFileString);
            dataToWrite.id = IDNumber;
            fileString = JsonUtility.ToJson(dataToWrite);
            File.WriteAllText(filePath, Assets.USecurity.AES.Encrypt(fileString, "Knowledge"));
        }
    }
    /// <summary>
    /// Gets the number of times a user has taken a specific test.
    /// </summary>
    /// <param name="userName">Username who is attempting to take this test.</param>
    /// <param name="testID">Test ID of the test the user is attempting to take.</param>
    /// <returns></returns>
    static int GetCountOfAttemptsMadeForTest(string userName, int testID)
    {
        int attemptResult = 0;

        string url = "http://games.example/queries/pok/getTestAttemptsForUser.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
        {
            { DBColumn.username, userName },
            { DBColumn.testID, testID.ToString() }
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);
        using (WWW w = new WWW(url, form))
        {
            /// Wait for the connection to process.
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogError("The web server returned an error: " + w.error);
                return attemptResult;
            }
            if (!int.TryParse(w.text, out attemptResult))
                Debug.LogError("Failed to parse result from web server.");
            return attemptResult;
        }
    }
    /// <summary>
    /// Gets the number of times a user has attempted a test, and does the math to subtract from max attempts.
    /// </summary>
    /// <param name="userName">User's username who is trying to take this test. </param>
    /// <param name="testID">Test ID of the test the user is attempting to take.</param>
    /// <param name="maxAttempts">The TOTAL number of attempts that the test creator originally allotted.</param>
    /// <returns></returns>
    public static int CheckAttempts(string userName, int testID, int maxAttempts)
    {
        return maxAttempts - GetCountOfAttemptsMadeForTest(userName, testID);
    }
    /// <summary>
    /// Records a new attempt for the user on the server.
    /// </summary>
    /// <param name="username">User's username who is taking a particular test.</param>
    /// <param name="testID">Test ID of the test the user is attempting to take.</param>
    /// <param name="score">Their current score.</param>
    /// <returns></returns>
    public static bool UpdateAttempts(string username, int testID, float score)
    {
        bool result = false;
        //If the test was a tutorial, don't update the attempts.
        if (testID <= 0) return result;

        int attemptsMade = GetCountOfAttemptsMadeForTest(username, testID);
        if (attemptsMade < 6)
        {
            string url = "http://games.example/queries/pok/addTestAttemptForUser.php";
            Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
            {
                { DBColumn.username, username },
                { DBColumn.testID, testID.ToString() },
                { DBColumn.attempt_number, (attemptsMade + 1).ToString() },
                { DBColumn.testScore, score.ToString(System.Globalization.CultureInfo.InvariantCulture) }
            };

            WWWForm form = WWWUtility.GenerateWebForm(dictRequest);
            using (WWW w = new WWW(url, form))
            {
                /// Wait for the connection to process.
                while (!w.isDone && string.IsNullOrEmpty(w.error))
                    continue;

                if (!string.IsNullOrEmpty(w.error))
                {
                    Debug.LogError("The web server returned an error: " + w.error);
                    return false;
                }
                result = WWWUtility.GetBooleanResult(w);
            }
        }
        return result;
    }
}
