/*
 * Builds the list of available tests, loads the chosen one and sets up the board. Start collects
 * encrypted JSON test files from each folder under the persistent data path and from streaming
 * assets, and Displaytests turns each playable one into a button. Clicking a button stores its
 * name and path through SetActiveTest, and BeginTest then runs the Load coroutine. Load decrypts
 * the file, sizes the tile map, registers each question with the scoreboard and starts the timer.
 * AddGem shuffles the loaded questions into GemQueue and copies them onto the Gem objects in the
 * Gems list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using Assets.USecurity;
using System;
using UnityEngine.EventSystems;


public class GameControl : MonoBehaviour {
    public Timer timer;
    public TileMap tileMap;
    public List<Gem> Gems;
    public Queue<GemInfo> GemQueue;
    public GameObject StartScreen;
    public GameObject TestButton;
    public GameObject TestButtonContainer;
    public GameObject GemContainer;
    public List<Sprite> GemColors;
    public List<Sprite> GemTier;
    /// <summary>
    /// Questions of the test being loaded; AddGem empties this list while it builds the queue.
    /// </summary>
    List<GemInfo> LoadedTest;
    /// <summary>
    /// Expected question count read from the file; Load only starts the test when the list has
    /// exactly this many entries.
    /// </summary>
    int TestSize = 0;
    int randomColor;
    /// <summary>
    /// Count and summed value of the questions that have a description, added up in Load and read
    /// by ScoreboardControl to detect the end and compute the percentage.
    /// </summary>
    public int NumberOfQuestions = 0;
    public int ValueOfQuestions = 0;
    public AudioSource correct;
    public AudioSource incorrect;
    public string TestName;
    public int TestID;

    /// <summary>
    /// Name and full path of the last clicked test button, set by SetActiveTest; an empty name
    /// makes BeginTest do nothing.
    /// </summary>
    string ActiveTest = string.Empty;
    string ActivePath = string.Empty;

    void Start()
    {
        string[] AccountsFolder = Directory.GetDirectories(Application.persistentDataPath);
        DirectoryInfo di = new DirectoryInfo(Application.streamingAssetsPath);

        FileInfo[] BasicTest = di.GetFiles("*.json");

        foreach (string folder in AccountsFolder)
        {
            DirectoryInfo dif = new DirectoryInfo(folder);
            FileInfo[] TestInfo = dif.GetFiles("*.json");
            Displaytests(TestInfo);

            // Tests in the account folders are shown first; any bundled file with the same name is
            // nulled out here so it is not listed twice, and Displaytests skips the null slots.
            for (int i = 0; i < TestInfo.Length; i++) {
                for (int j = 0; j < BasicTest.Length; j++) {
                    if (BasicTest[j] == null || BasicTest[j].Name == TestInfo[i].Name) {
                        BasicTest[j] = null;
                    }
                }
            }
        }

        Displaytests(BasicTest);
    }

    

    /// <summary>
    /// Decrypts and parses each file, skips tests that cannot be played, and adds one button per
    /// remaining test to TestButtonContainer.
    /// </summary>
    public void Displaytests(FileInfo[] array) {
        
        foreach (FileInfo filePath in array) {
            string text;
            if (filePath == null) {
                continue;
            }
            // A file whose full path is missing can still be read from streaming assets under the
            // same name.
            if (File.Exists(filePath.FullName) || File.Exists(Application.streamingAssetsPath + "/" + filePath.Name)) {
                string json;
                if (File.Exists(filePath.FullName)) {
                    text = File.ReadAllText(filePath.FullName);
                    json = AES.Decrypt(text, "Knowledge");
                }
                else {
                    text = File.ReadAllText(Application.streamingAssetsPath + "/" + filePath.Name);
                    json = AES.Decrypt(text, "Knowledge");
                }
                PlayerData data = JsonUtility.FromJson<PlayerData>(json);
                

                // A nonzero attempts value limits tries, and a test with no tries left for the
                // current user gets no button.
                if (data.attempts != 0 && QueryManager.instance.CheckAttempts(Profile.instance.accountInfo.Username, data.id, data.attempts) <= 0){
                   continue;
                }

                // Only triangular counts are accepted, since 6, 10, 15, 21 and 28 are n(n+1)/2 for
                // n from 3 to 7; these match the board sizes Load can build.
                if (data.CreatedTest.Count != 6 && data.CreatedTest.Count != 10 && data.CreatedTest.Count != 15 && data.CreatedTest.Count != 21 && data.CreatedTest.Count != 28) {
                    continue;
                }

                    // A single question with an empty description makes the whole test unplayable.
                    bool EmptyTest = false;
                    foreach (GemInfo currentGem in data.CreatedTest) {
                        if (currentGem.description == string.Empty) {
                            EmptyTest = true;
                            break;
                        }
                    }
                    if (EmptyTest) {
                        continue;
                    }

                    GameObject testButton = Instantiate(TestButton);
                    // The listener takes no argument; SetActiveTest finds the clicked button
                    // through the EventSystem instead.
                    testButton.GetComponent<Button>().onClick.AddListener(delegate { SetActiveTest(); });

                    testButton.transform.SetParent(TestButtonContainer.transform);
                    testButton.transform.localPosition = Vector3.zero;
                    testButton.transform.localScale = Vector3.one;
                    testButton.transform.GetComponentInChildren<Text>().resizeTextForBestFit = true;
                    ColorBlock colors = testButton.GetComponent<Button>().colors;
                    colors.highlightedColor = new Color32(30, 144, 255, 255);
                    colors.pressedColor = new Color32(65, 105, 230, 255);
                    testButton.GetComponent<Button>().colors = colors;
                    // The label is the file name up to its first dot, e.g. Algebra.json gives
                    // Algebra.
                    testButton.GetComponentInChildren<Text>().text = filePath.Name.Substring(0, filePath.Name.IndexOf('.'));
                    string label = filePath.Name.Substring(0, filePath.Name.IndexOf('.'));

                    testButton.name = label;
                    // Load needs this path to find the file again.
                    testButton.GetComponent<SettingFilePath>().path = filePath.FullName;

                    // The label gets a suffix with the remaining tries, or ∞ for unlimited tests;
                    // the button's name gets it too, and Load later trims it off.
                    if (Profile.profile && data.attempts != 0) { 
                        int attemptsLeft = QueryManager.instance.CheckAttempts(Profile.instance.accountInfo.Username, data.id, data.attempts);
                        label = testButton.GetComponentInChildren<Text>().text + " - " + attemptsLeft;
                        testButton.name = label;
                        testButton.GetComponentInChildren<Text>().text = label;
                    }
                    else {
                        label = testButton.GetComponentInChildren<Text>().text + " - ∞";
                        testButton.name = label;
                        testButton.GetComponentInChildren<Text>().text = label;
                    }
            }
            
        }
    }

    public void SetActiveTest() {
        // The clicked button is the selected object, so its name (the label with suffix) and its
        // stored path identify the test.
        ActiveTest = EventSystem.current.currentSelectedGameObject.name;
        ActivePath = EventSystem.current.currentSelectedGameObject.GetComponent<SettingFilePath>().path;
    }
    public void BeginTest() {
        if (ActiveTest != string.Empty) {
            StartCoroutine(Load(ActiveTest, ActivePath));
        }
    }

    public IEnumerator Load(string name, string path) {
        // Drops the last four characters, the " - N" or " - ∞" suffix added by Displaytests, e.g.
        // "Algebra - ∞" becomes "Algebra"; the streaming-assets fallback path and TestName use
        // this trimmed name.
        name = name.Substring(0, name.Length - 4);
        
        yield return new WaitForSeconds(0.1f);
        TestName = name;
        LoadedTest = new List<GemInfo>();
        
        if (File.Exists(path) || File.Exists(Application.streamingAssetsPath + "/" + name + ".json")) {
            string text;
            string json;
            if (File.Exists(path)) {
                text = File.ReadAllText(path);
                json = AES.Decrypt(text, "Knowledge");
            }
            else {
                text = File.ReadAllText(Application.streamingAssetsPath + "/" + name + ".json");
                json = AES.Decrypt(text, "Knowledge");
            }
            PlayerData data = JsonUtility.FromJson<PlayerData>(json);
            
            LoadedTest = data.CreatedTest;
            // The allotted time is multiplied by 60, e.g. 5 becomes 300.
            timer.duration = data.allotedTime * 60;
            timer.TimeLimit = data.TimeLimit;
            TestSize = data.testSize;
            TestID = data.id;

            int size;
            // Maps the triangular question count to the board's side length, where count =
            // size*(size+1)/2; e.g. 15 questions give size 5, and any other count falls back to 7.
            switch (LoadedTest.Count) {
                case 6:
                    size = 3;
                    break;
                case 10:
                    size = 4;
                    break;
                case 15:
                    size = 5;
                    break;
                case 21:
                    size = 6;
                    break;
                case 28:
                    size = 7;
                    break;
                default:
                    size = 7;
                    break;
            }
            tileMap.Initialize(size);
        }
        // The test starts only when the number of entries matches the testSize stored in the file.
        if (LoadedTest.Count == TestSize) {

            foreach (GemInfo question in LoadedTest) {
                if (question.description != string.Empty) {
                    NumberOfQuestions++;
                    ValueOfQuestions += question.value;
                    // Each question gets its own one-pair dictionary of description to right
                    // answer; ScoreboardControl removes the entries answered correctly, so the
                    // rest are listed as missed at the end.
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add(question.description, question.rightAnswer);
                    ScoreboardControl.instance.ScoreboardQuestionDict.Add(dict);
                    tileMap.CreateGem(question);
                }
                
            }

            // AddGem empties LoadedTest, so it has to run after the loop that reads that list.
            AddGem();
            ScoreboardControl.instance.NumOfQuesText.text = ValueOfQuestions.ToString();
            timer.Begin();
            StartScreen.SetActive(false);
        }
    }

    void GemPlacement() {
        AddGem();
    }

    /// <summary>
    /// Moves every question from LoadedTest into GemQueue in random order, then copies each
    /// question with a description onto the next Gem in Gems, following queue order.
    /// </summary>
    void AddGem()
    {
        int counter = 0;
        GemQueue = new Queue<GemInfo>();
        GemInfo tempGemInfo = null;
        // Each pass picks a random remaining entry and removes it, so the loop ends once the list
        // is empty; that list is the one parsed from the file, which is therefore empty
        // afterwards.
        while (LoadedTest.Count != 0)
        {
            tempGemInfo = LoadedTest[UnityEngine.Random.Range(0, LoadedTest.Count)];
            while (tempGemInfo == null) {
                tempGemInfo = LoadedTest[UnityEngine.Random.Range(0, LoadedTest.Count)];
            }
            GemQueue.Enqueue(tempGemInfo);
            LoadedTest.Remove(tempGemInfo);
            
        }
        counter = 0;
        foreach (GemInfo currentGem in GemQueue) {
            
            // counter only advances for filled gems, so skipped questions leave no gaps in Gems.
            if (currentGem.description != string.Empty) {
                randomColor = UnityEngine.Random.Range(0, GemColors.Count);
                Gems[counter].description = currentGem.description;
                Gems[counter].rightAnswer = currentGem.rightAnswer;
                Gems[counter].wrongAnswers = currentGem.wrongAnswers;
                Gems[counter].value = currentGem.value;
                // The sprite is chosen by question value, with value 1 using the first entry of
                // GemColors.
                Gems[counter].gameObject.GetComponent<Image>().sprite = GemColors[currentGem.value - 1];
                counter++;
            }
        }
    }
}
