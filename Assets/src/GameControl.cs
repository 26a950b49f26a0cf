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
    List<GemInfo> LoadedTest;
    int TestSize = 0;
    int randomColor;
    public int NumberOfQuestions = 0;
    public int ValueOfQuestions = 0;
    public AudioSource correct;
    public AudioSource incorrect;
    public string TestName;
    public int TestID;

    string ActiveTest = string.Empty;
    string ActivePath = string.Empty;

    void Start()
    {
        string[] AccountsFolder = Directory.GetDirectories(Application.persistentDataPath);
        DirectoryInfo di = new DirectoryInfo(Application.streamingAssetsPath);
        List<FileInfo[]> info = new List<FileInfo[]>();

        FileInfo[] BasicTest = di.GetFiles("*.json");
        info.Add(BasicTest);

        foreach (string folder in AccountsFolder)
        {
            DirectoryInfo dif = new DirectoryInfo(folder);
            FileInfo[] TestInfo = dif.GetFiles("*.json");
            info.Add(TestInfo);
            Displaytests(TestInfo);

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

    

    public void Displaytests(FileInfo[] array) {
        
        foreach (FileInfo filePath in array) {
            string fileofLow;
            if (filePath == null) {
                continue;
            }
            if (File.Exists(filePath.FullName) || File.Exists(Application.streamingAssetsPath + "/" + filePath.Name)) {
                string someFile;
                if (File.Exists(filePath.FullName)) {
                    fileofLow = File.ReadAllText(filePath.FullName);
                    someFile = AES.Decrypt(fileofLow, "Knowledge");
                }
                else {
                    fileofLow = File.ReadAllText(Application.streamingAssetsPath + "/" + filePath.Name);
                    someFile = AES.Decrypt(fileofLow, "Knowledge");
                }
                PlayerData data = JsonUtility.FromJson<PlayerData>(someFile);
                

                if (data.attempts != 0 && QueryManager.instance.CheckAttempts(Profile.instance.accountInfo.Username, data.id, data.attempts) <= 0){
                   continue;
                }

                if (data.CreatedTest.Count != 6 && data.CreatedTest.Count != 10 && data.CreatedTest.Count != 15 && data.CreatedTest.Count != 21 && data.CreatedTest.Count != 28) {
                    continue;
                }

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

                    GameObject tempTest = Instantiate(TestButton);
                    tempTest.GetComponent<Button>().onClick.AddListener(delegate { SetActiveTest(); });

                    tempTest.transform.SetParent(TestButtonContainer.transform);
                    tempTest.transform.localPosition = Vector3.zero;
                    tempTest.transform.localScale = Vector3.one;
                    tempTest.transform.GetComponentInChildren<Text>().resizeTextForBestFit = true;
                    ColorBlock colors = tempTest.GetComponent<Button>().colors;
                    colors.highlightedColor = new Color32(30, 144, 255, 255);
                    colors.pressedColor = new Color32(65, 105, 230, 255);
                    tempTest.GetComponent<Button>().colors = colors;
                    tempTest.GetComponentInChildren<Text>().text = filePath.Name.Substring(0, filePath.Name.IndexOf('.'));
                    string textold = filePath.Name.Substring(0, filePath.Name.IndexOf('.'));

                    tempTest.name = textold;
                    tempTest.GetComponent<SettingFilePath>().path = filePath.FullName;

                    if (Profile.profile && data.attempts != 0) { 
                        int attemptsLeft = QueryManager.instance.CheckAttempts(Profile.instance.accountInfo.Username, data.id, data.attempts);
                        GameObject tempa = tempTest;
                        textold = tempTest.GetComponentInChildren<Text>().text + " - " + attemptsLeft;
                        tempTest.name = textold;
                        string text =textold;
                        tempTest.GetComponentInChildren<Text>().text = text;
                        tempa.name = text;
                    }
                    else {
                        GameObject tempa = tempTest;
                        textold = tempTest.GetComponentInChildren<Text>().text + " - ∞";
                        tempTest.name = textold;
                        string text = textold;
                        tempTest.GetComponentInChildren<Text>().text = text;
                        tempa.name = text;
                    }
            }
            
        }
    }

    public void SetActiveTest() {
        ActiveTest = EventSystem.current.currentSelectedGameObject.name;
        ActivePath = EventSystem.current.currentSelectedGameObject.GetComponent<SettingFilePath>().path;
    }
    public void BeginTest() {
        if (ActiveTest != string.Empty) {
            StartCoroutine(Load(ActiveTest, ActivePath));
        }
    }

    public IEnumerator Load(string name, string path) {
        name = name.Substring(0, name.Length - 4);
        
        yield return new WaitForSeconds(0.1f);
        TestName = name;
        LoadedTest = new List<GemInfo>();
        
        if (File.Exists(path) || File.Exists(Application.streamingAssetsPath + "/" + name + ".json")) {
            string fileofLow;
            string someFile;
            if (File.Exists(path)) {
                fileofLow = File.ReadAllText(path);
                someFile = AES.Decrypt(fileofLow, "Knowledge");
            }
            else {
                fileofLow = File.ReadAllText(Application.streamingAssetsPath + "/" + name + ".json");
                someFile = AES.Decrypt(fileofLow, "Knowledge");
            }
            PlayerData data = JsonUtility.FromJson<PlayerData>(someFile);
            
            LoadedTest = data.CreatedTest;
            timer.duration = data.allotedTime * 60;
            timer.TimeLimit = data.TimeLimit;
            TestSize = data.testSize;
            TestID = data.id;

            int size;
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
        if (LoadedTest.Count == TestSize) {

            foreach (GemInfo Test in LoadedTest) {
                if (Test.description != string.Empty) {
                    NumberOfQuestions++;
                    ValueOfQuestions += Test.value;
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add(Test.description, Test.rightAnswer);
                    ScoreboardControl.instance.ScoreboardQuestionDict.Add(dict);
                    tileMap.CreateGem(Test);
                }
                
            }

            AddGem();
            ScoreboardControl.instance.NumOfQuesText.text = ValueOfQuestions.ToString();
            timer.Begin();
            StartScreen.SetActive(false);
        }
    }

    void GemPlacement() {
        AddGem();
    }

    void AddGem()
    {
        int counter = 0;
        GemQueue = new Queue<GemInfo>();
        GemInfo tempGemInfo = null;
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
            
            if (currentGem.description != string.Empty) {
                tempGemInfo = currentGem;
                randomColor = UnityEngine.Random.Range(0, GemColors.Count);
                Gems[counter].description = tempGemInfo.description;
                Gems[counter].rightAnswer = tempGemInfo.rightAnswer;
                Gems[counter].wrongAnswers = tempGemInfo.wrongAnswers;
                Gems[counter].value = tempGemInfo.value;
                Gems[counter].gameObject.GetComponent<Image>().sprite = GemColors[(tempGemInfo.value) - 1];
                counter++;
            }
        }
    }
}
