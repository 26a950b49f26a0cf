/*
 * Edits, saves, loads, deletes and uploads multiple-choice tests. FindTests turns each .json file
 * into a list button, either in the user's folder (or "_Offline" when the username is empty) or in
 * "_Downloads". CreatedTest holds the questions as GemInfo entries, and activeGem is the one
 * currently shown. The input-field handlers write each edit both to the current* fields and to
 * activeGem, so the edit lands in CreatedTest. Clicking a list button stores its name in
 * ActiveTest, which ActivateLoad, BeginUploadProcess and UploadTest read afterwards. Deleting
 * takes two calls: BeginDelete records the target, then DeleteTest removes it.
 */
using UnityEngine;
using System.Collections;
using Assets.USecurity;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuildControl : MonoBehaviour
{
    public Text testName;
    /// <summary>
    /// CreatedTest holds every question being edited, indexed by currentQuestion; savedTest is a
    /// scratch list that Save fills with written questions and clears again once the file is
    /// written.
    /// </summary>
    public List<GemInfo> CreatedTest, savedTest;
    public Text questionCount;
    public GameObject LoadTestButton, LoadTestButtonContainer;
    /// <summary>
    /// Set from CreatedTest[currentQuestion] or added to CreatedTest, so the change handlers edit
    /// that list entry in place.
    /// </summary>
    public GemInfo activeGem;
    public string TestName;
    /// <summary>
    /// Zero-based, while questionCount shows it plus one, e.g. index 0 is shown as "1/5".
    /// </summary>
    public int currentQuestion;
    public string currentDescription, currentCorrectAnswer;
    /// <summary>
    /// Always three entries, one per wrong-answer field; WrongAnswer1 to WrongAnswer3 write to
    /// indexes 0 to 2.
    /// </summary>
    public List<string> currentWrongAnswers;
    public InputField QuestionText, CorrectAnswerText, WrongAnswerText1, WrongAnswerText2, WrongAnswerText3;
    public Dropdown AttemptsInputField, Value;
    public InputField SetTime;
    public bool TimeLimit;
    /// <summary>
    /// allotedtime comes from the SetTime field through InputTime; attempts is the dropdown index
    /// that Save writes and Load restores.
    /// </summary>
    public int allotedtime, attempts;
    public Image checkmark;
    /// <summary>
    /// TestSize is the question count of the test being edited; settingSize holds a chosen size
    /// until CreateNewTest or ChangeTestSize copies it into TestSize.
    /// </summary>
    public int TestSize, settingSize;
    public Image currentImage;
    /// <summary>
    /// Name of the last own-test button clicked, which is the file name without ".json".
    /// </summary>
    private string ActiveTest;
    public Text Subject;
    public GameObject ConfirmUpload;
    public Text Confirmation;
    public GameObject SendButton, SubjectField;
    public GameObject DeletePage;
    public Text ConfirmDeletionText;
    public GameObject DeleteButton;
    /// <summary>
    /// Full file name with extension, combined with a folder path by DeleteTest.
    /// </summary>
    string TestToDelete;
    GameObject TestButtonToDelete;
    public Text AttemptText;
    public GameObject Share;
    void Start()
    {
        FindTests();
        testName.horizontalOverflow = HorizontalWrapMode.Overflow;
        Subject.horizontalOverflow = HorizontalWrapMode.Overflow;
        AttemptText.text = "Attempts: \n0 = ∞";
        // The Share control is shown only when ProfileQuery.AbleToConnect returns true and a
        // username is set.
        if (ProfileQuery.AbleToConnect() && Profile.instance.accountInfo.Username != string.Empty)
        {
            Share.SetActive(true);
        }
    }
    /// <summary>
    /// Parent defaults to LoadTestButtonContainer, assigned on the first file. After building the
    /// buttons, the method starts the editing session with one question made from the current
    /// fields.
    /// </summary>
    public void FindTests(Transform Parent = null)
    {
        // This path is built before the username check and replaced with "_Offline" when the
        // username is empty.
        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/" + Profile.instance.accountInfo.Username);
        if (Profile.instance.accountInfo.Username == string.Empty)
        {
            if (!Directory.Exists(Application.persistentDataPath + "/_Offline"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/_Offline");
            }
            dir = new DirectoryInfo(Application.persistentDataPath + "/_Offline");
        }
        FileInfo[] info = dir.GetFiles("*.json");
        foreach (FileInfo f in info)
        {
            GameObject newButton = Instantiate(LoadTestButton);
            // Only own tests get this listener; clicking the button selects it, so SetActiveTest
            // reads its name.
            newButton.GetComponent<Button>().onClick.AddListener(delegate { SetActiveTest(); });
            if (Parent == null)
            {
                Parent = LoadTestButtonContainer.transform;
            }
            newButton.transform.SetParent(Parent);
            newButton.transform.localScale = Vector3.one;
            newButton.transform.GetComponentInChildren<Text>().resizeTextForBestFit = true;
            // ColorBlock is a struct, so the copy is changed and then assigned back; changing it
            // in place would not affect the button.
            ColorBlock cb = newButton.GetComponent<Button>().colors;
            cb.highlightedColor = new Color32(30, 144, 255, 255);
            cb.pressedColor = new Color32(65, 105, 230, 255);
            newButton.GetComponent<Button>().colors = cb;
            string shortName = string.Empty;
            // The label is the file name cut at the first '-' or else at the first '.', e.g.
            // "Math-v2.json" becomes "Math"; the button keeps the whole name, which Load looks for.
            if (f.Name.Contains("-"))
            {
                shortName = f.Name.Substring(0, f.Name.IndexOf('-'));
            }
            else
            {
                shortName = f.Name.Substring(0, f.Name.IndexOf('.'));
            }
            newButton.GetComponentInChildren<Text>().text = shortName;
            // The extension is dropped, e.g. "Math-v2", because Load and the upload methods append
            // ".json" themselves.
            newButton.name = Path.GetFileNameWithoutExtension(f.Name);
            // The delete button is a child of the row, so its parent is the row button that gets
            // destroyed. The listener passes the full file name for DeleteTest and the short label
            // for the prompt; the second listener then opens the confirmation page.
            GameObject xButton = Instantiate(DeleteButton, newButton.transform);
            xButton.GetComponent<Button>().onClick.AddListener(delegate { BeginDelete(f.Name, shortName, xButton.transform.parent.gameObject); });
            xButton.GetComponent<Button>().onClick.AddListener(delegate { DeletePage.SetActive(true); });
        }
        // Downloaded tests are shown in red and have no SetActiveTest listener: a click on the
        // button itself opens the delete confirmation.
        if (Directory.Exists(Application.persistentDataPath + "/_Downloads"))
        {
            dir = new DirectoryInfo(Application.persistentDataPath + "/_Downloads");
            info = dir.GetFiles("*.json");
            foreach (FileInfo f in info)
            {
                GameObject newButton = Instantiate(LoadTestButton);
                if (Parent == null)
                {
                    Parent = LoadTestButtonContainer.transform;
                }
                newButton.transform.SetParent(Parent);
                newButton.transform.localScale = Vector3.one;
                newButton.transform.GetComponentInChildren<Text>().resizeTextForBestFit = true;
                ColorBlock cb = newButton.GetComponent<Button>().colors;
                cb.normalColor = new Color32(255, 0, 0, 255);
                cb.highlightedColor = new Color32(77, 0, 0, 255);
                cb.pressedColor = new Color32(178, 0, 0, 255);
                newButton.GetComponent<Button>().colors = cb;
                string shortName = string.Empty;
                if (f.Name.Contains("-"))
                {
                    shortName = f.Name.Substring(0, f.Name.IndexOf('-'));
                }
                else
                {
                    shortName = f.Name.Substring(0, f.Name.IndexOf('.'));
                }
                newButton.GetComponentInChildren<Text>().text = shortName;
                // Unlike own tests, the object name here is the short label, not the file name.
                newButton.name = shortName;
                newButton.GetComponent<Button>().onClick.AddListener(delegate { BeginDelete(f.Name, shortName, newButton); });
                newButton.GetComponent<Button>().onClick.AddListener(delegate { DeletePage.SetActive(true); });
            }
        }
        // These three Add calls rely on the list starting empty, so that it holds exactly the
        // three wrong-answer slots.
        currentWrongAnswers.Add(string.Empty);
        currentWrongAnswers.Add(string.Empty);
        currentWrongAnswers.Add(string.Empty);
        CreatedTest = new List<GemInfo>();

        activeGem = new GemInfo(currentDescription, currentCorrectAnswer, currentWrongAnswers, 1);
        CreatedTest.Add(activeGem);
    }
    /// <summary>
    /// Does nothing while the name field is empty. The path uses TestName, which NameChanged keeps
    /// in step with the field.
    /// </summary>
    public void Save()
    {
        if (testName.text.Length > 0)
        {
            string DefaultPath = Application.persistentDataPath + "/" + Profile.instance.accountInfo.Username + "/" + TestName + ".json";
            if (Profile.instance.accountInfo.Username == string.Empty)
            {
                DefaultPath = Application.persistentDataPath + "/_Offline/" + TestName + ".json";
                if (!Directory.Exists(Application.persistentDataPath + "/_Offline"))
                {
                    Directory.CreateDirectory(Application.persistentDataPath + "/_Offline");
                }
            }
            // A list button is added only for a file that does not exist yet, so saving over an
            // existing test adds no duplicate button.
            if (!File.Exists(DefaultPath))
            {
                GameObject newButton = Instantiate(LoadTestButton);
                newButton.GetComponent<Button>().onClick.AddListener(delegate { SetActiveTest(); });
                newButton.transform.SetParent(LoadTestButtonContainer.transform);
                newButton.transform.localScale = Vector3.one;
                newButton.transform.GetComponentInChildren<Text>().resizeTextForBestFit = true;
                ColorBlock cb = newButton.GetComponent<Button>().colors;
                cb.highlightedColor = new Color32(30, 144, 255, 255);
                cb.pressedColor = new Color32(65, 105, 230, 255);
                newButton.GetComponent<Button>().colors = cb;
                newButton.GetComponentInChildren<Text>().text = TestName;
                newButton.name = TestName;
            }
            // Keeps questions with a description and stops at TestSize. For example, with TestSize
            // 3 and five questions where the second is blank, it keeps the 1st, 3rd and 4th.
            foreach (GemInfo G in CreatedTest)
            {
                if (G.description != string.Empty)
                {
                    savedTest.Add(G);
                }
                if (savedTest.Count == TestSize)
                {
                    break;
                }
            }
            PlayerData data = new PlayerData();
            data.CreatedTest = savedTest;
            data.TimeLimit = TimeLimit;
            // A time of 0, e.g. from an empty field, saves the test without a time limit even when
            // the checkbox is on.
            if (allotedtime == 0)
            {
                data.TimeLimit = false;
            }
            data.allotedTime = allotedtime;
            data.testSize = TestSize;
            data.attempts = AttemptsInputField.value;
            data.Author = Profile.instance.accountInfo.Username;
            // The JSON is passed through AES.Encrypt with the same string argument that the
            // loading and upload methods pass to AES.Decrypt.
            File.WriteAllText(DefaultPath, AES.Encrypt(JsonUtility.ToJson(data), "Knowledge"));
            testName.text = TestName;
            savedTest.Clear();
        }
    }
    /// <summary>
    /// Does nothing until a list button has set ActiveTest.
    /// </summary>
    public void ActivateLoad()
    {
        if (!string.IsNullOrEmpty(ActiveTest))
        {
            StartCoroutine(Load(ActiveTest));
        }
    }
    /// <summary>
    /// Coroutine started by ActivateLoad. If the file is missing, allotedtime, TimeLimit, TestSize
    /// and attempts keep their previous values, and only the question list is reset.
    /// </summary>
    public IEnumerator Load(string name)
    {
        yield return new WaitForSeconds(.1f);

        CreatedTest = new List<GemInfo>();

        string path = Application.persistentDataPath + "/" + Profile.instance.accountInfo.Username + "/" + name + ".json";
        if (Profile.instance.accountInfo.Username == string.Empty)
        {
            path = Application.persistentDataPath + "/_Offline/" + name + ".json";
        }
        if (File.Exists(path))
        {
            string text = File.ReadAllText(path);
            string json = AES.Decrypt(text, "Knowledge");
            PlayerData data = JsonUtility.FromJson<PlayerData>(json);
            CreatedTest = data.CreatedTest;
            allotedtime = data.allotedTime;
            TimeLimit = data.TimeLimit;
            TestSize = data.testSize;
            attempts = data.attempts;
        }

        TestName = name;
        testName.text = name;
        // The timer field and checkmark are shown or hidden to match the loaded TimeLimit, with
        // the field filled only when a limit is on.
        if (TimeLimit)
        {
            SetTime.gameObject.SetActive(true);
            checkmark.enabled = true;
            SetTime.text = allotedtime.ToString();
        }
        else
        {
            SetTime.gameObject.SetActive(false);
            checkmark.enabled = false;
            SetTime.text = string.Empty;
        }
        questionCount.text = "1" + "/" + TestSize.ToString();
        currentQuestion = 0;
        // A missing file or a test saved with no written question starts from one blank question.
        if (CreatedTest.Count == 0)
        {
            CreatedTest.Add(new GemInfo(string.Empty, string.Empty, new List<string> { string.Empty, string.Empty, string.Empty }, 1));
        }
        activeGem = CreatedTest[0];
        // attempts was saved from AttemptsInputField.value, so it goes straight back as the
        // dropdown index.
        AttemptsInputField.value = attempts;
        RefillText();
        // Also sets the InputField on the same object as testName, so the editable field shows the
        // loaded name.
        testName.gameObject.GetComponent<InputField>().text = name;
        yield return null;
    }
    /// <summary>
    /// Runs as a click listener. Clicking selects the button in the EventSystem, so the selected
    /// object's name is the clicked test.
    /// </summary>
    public void SetActiveTest()
    {
        ActiveTest = EventSystem.current.currentSelectedGameObject.name;
    }
    public void NameChanged()
    {
        TestName = testName.text;
    }
    /// <summary>
    /// Moves to the next question. When that index is past the end of CreatedTest, a blank question
    /// is appended and the fields are cleared; otherwise the stored question is shown.
    /// </summary>
    public void Next()
    {
        currentQuestion += 1;
        if (currentQuestion < TestSize)
        {
            if ((CreatedTest.Count - 1) < currentQuestion)
            {
                currentWrongAnswers = new List<string>();
                currentWrongAnswers.Add(string.Empty);
                currentWrongAnswers.Add(string.Empty);
                currentWrongAnswers.Add(string.Empty);
                currentDescription = string.Empty;
                currentCorrectAnswer = string.Empty;
                activeGem = new GemInfo(currentDescription, currentCorrectAnswer, currentWrongAnswers, 1);
                CreatedTest.Add(activeGem);
                ResetText();
            }
            else
            {
                activeGem = CreatedTest[currentQuestion];
                RefillText();
            }
            questionCount.text = (currentQuestion + 1).ToString() + "/" + TestSize.ToString();
        }
        else
        {
            // Undoes the increment at the last question. For example, with TestSize 3 and index 2,
            // the index becomes 3, which fails the check, so it goes back to 2.
            currentQuestion -= 1;
        }
    }
    public void Previous()
    {
        // Does nothing at the first question.
        if (currentQuestion > 0)
        {
            currentQuestion -= 1;
            activeGem = CreatedTest[currentQuestion];
            RefillText();
            questionCount.text = (currentQuestion + 1).ToString() + "/" + TestSize.ToString();
        }
    }
    public void DescriptionChanged(Text description)
    {
        currentDescription = description.text;
        // Writing to activeGem keeps the edit in CreatedTest, which Save reads.
        activeGem.description = currentDescription;
    }
    public void ResetText()
    {
        QuestionText.text = string.Empty;
        CorrectAnswerText.text = string.Empty;
        WrongAnswerText1.text = string.Empty;
        WrongAnswerText2.text = string.Empty;
        WrongAnswerText3.text = string.Empty;
        // Index 0 matches a point value of 1, because RefillText shows value minus one.
        Value.value = 0;
    }
    /// <summary>
    /// Shows activeGem in the fields, then rebuilds the current* fields from them. The dropdown
    /// index is value - 1, e.g. value 3 selects index 2.
    /// </summary>
    public void RefillText()
    {
        QuestionText.text = activeGem.description;
        CorrectAnswerText.text = activeGem.rightAnswer;
        // Requires the question to have at least three wrong answers.
        WrongAnswerText1.text = activeGem.wrongAnswers[0];
        WrongAnswerText2.text = activeGem.wrongAnswers[1];
        WrongAnswerText3.text = activeGem.wrongAnswers[2];
        Value.value = activeGem.value - 1;
        currentDescription = QuestionText.text;
            currentCorrectAnswer = CorrectAnswerText.text;
        currentWrongAnswers = new List<string>();
        currentWrongAnswers.Add(WrongAnswerText1.text);
        currentWrongAnswers.Add(WrongAnswerText2.text);
        currentWrongAnswers.Add(WrongAnswerText3.text);
    }
    public void CorrectAnswerChange(Text answer)
    {
        currentCorrectAnswer = answer.text;
        activeGem.rightAnswer = currentCorrectAnswer;
    }
    public void WrongAnswer1(Text wrongAnswer)
    {
        currentWrongAnswers[0] = wrongAnswer.text;
        activeGem.wrongAnswers[0] = currentWrongAnswers[0];
    }
    public void WrongAnswer2(Text wrongAnswer)
    {
        currentWrongAnswers[1] = wrongAnswer.text;
        activeGem.wrongAnswers[1] = currentWrongAnswers[1];
    }
    public void WrongAnswer3(Text wrongAnswer)
    {
        currentWrongAnswers[2] = wrongAnswer.text;
        activeGem.wrongAnswers[2] = currentWrongAnswers[2];
    }
    /// <summary>
    /// Any text other than "1", "2" or "3" gives 3 points.
    /// </summary>
    public void PointValue(Text value)
    {
        if ("1" == value.text)
        {
            activeGem.value = 1;
        }
        else if ("2" == value.text)
        {
            activeGem.value = 2;
        }
        else if ("3" == value.text)
        {
            activeGem.value = 3;
        }
        else
        {
            activeGem.value = 3;
        }
    }
    /// <summary>
    /// Toggles the limit and shows or hides the checkmark and time field; allotedtime keeps its
    /// value.
    /// </summary>
    public void SetTimer()
    {
        if (TimeLimit == true)
        {
            TimeLimit = false;
            checkmark.enabled = false;
            SetTime.gameObject.SetActive(false);
        }
        else
        {
            TimeLimit = true;
            checkmark.enabled = true;
            SetTime.gameObject.SetActive(true);
        }
    }
    public void InputTime(Text time)
    {
        // Empty text, for example after the field is cleared, gives 0: no time limit.
        int.TryParse(time.text, out allotedtime);
    }
    /// <summary>
    /// Only records the size; CreateNewTest is what applies it.
    /// </summary>
    public void SetTestSize(int tempSize)
    {
        settingSize = tempSize;
       
    }
    /// <summary>
    /// int.Parse throws on empty or non-numeric text. Questions beyond the new size stay in
    /// CreatedTest, but Save stops at TestSize.
    /// </summary>
    public void ChangeTestSize(Text value)
    {
        int ChangeValue = int.Parse(value.text);
        settingSize = ChangeValue;    
        // The counter uses the index from before the check below; the Previous call can overwrite
        // it afterwards.
        questionCount.text = (currentQuestion + 1) + "/" + settingSize.ToString();
        // Moves the index back when the new size is below it. For example, at index 4 with a new
        // size of 2, the index becomes 2; Previous then goes to 1, and Next fails at 2 and stays
        // at 1, showing "2/2".
        if (ChangeValue < currentQuestion)
        {
            currentQuestion = ChangeValue;
        }
        activeGem = CreatedTest[currentQuestion];
        TestSize = settingSize;
        // At index 0, Previous would do nothing, so the question is not redrawn.
        if (currentQuestion != 0)
        {
            Previous();
            Next();
        }
    }
    /// <summary>
    /// Keeps at most one of the passed images enabled by disabling the previous one.
    /// </summary>
    public void NewImage(Image newImage)
    {
        if (currentImage == null)
        {
            currentImage = newImage;
            currentImage.enabled = true;
        }
        else
        {
            currentImage.enabled = false;
            currentImage = newImage;
            currentImage.enabled = true;
        }
    }
    public void CreateNewTest()
    {
        // Does nothing until a size has been chosen through SetTestSize or ChangeTestSize.
        if (settingSize != 0)
        {
            TestName = string.Empty;
            testName.text = string.Empty;
            questionCount.text = "1" + "/" + settingSize.ToString();
            attempts = 0;
            currentQuestion = 0;
            activeGem = CreatedTest[0];

            TestSize = settingSize;
            currentWrongAnswers = new List<string>();
            currentDescription = string.Empty;
            currentCorrectAnswer = string.Empty;
            ResetText();
            CreatedTest.Clear();
            currentWrongAnswers.Add(string.Empty);
            currentWrongAnswers.Add(string.Empty);
            currentWrongAnswers.Add(string.Empty);
            // The list is replaced with a new one holding a single blank question, matching the
            // state FindTests sets up.
            CreatedTest = new List<GemInfo>();

            activeGem = new GemInfo(currentDescription, currentCorrectAnswer, currentWrongAnswers, 1);
            CreatedTest.Add(activeGem);
            testName.gameObject.GetComponent<InputField>().text = string.Empty;
        }
    }
    /// <summary>
    /// Reads only the user's own folder. Send and the subject field appear only when the saved
    /// question count equals testSize; for example, testSize 10 with 8 written questions shows the
    /// "not complete" message instead.
    /// </summary>
    public void BeginUploadProcess()
    {
        if (File.Exists(Application.persistentDataPath + "/" + Profile.instance.accountInfo.Username + "/" + ActiveTest + ".json"))
        {
            string text = File.ReadAllText(Application.persistentDataPath + "/" + Profile.instance.accountInfo.Username + "/" + ActiveTest + ".json");
            string json = AES.Decrypt(text, "Knowledge");
            PlayerData data = JsonUtility.FromJson<PlayerData>(json);
            if (data.testSize == data.CreatedTest.Count)
            {
                if (ActiveTest != null)
                {
                    ConfirmUpload.SetActive(true);
                    SendButton.SetActive(true);
                    SubjectField.SetActive(true);
                    Confirmation.text = "Are you sure you want to upload \"" + ActiveTest + "\" to our servers for other people to try? If so, please give this test a subject and select Send.";
                }
            }
            else
            {
                ConfirmUpload.SetActive(true);
                SendButton.SetActive(false);
                SubjectField.SetActive(false);
                Confirmation.text = "The test " + ActiveTest + " is not complete. Test must be completed before sharing.";
            }
        }
    }
    /// <summary>
    /// Reads the saved file again, turns TimeLimit into "Yes" or "No", and passes the path and
    /// settings to QueryManager.instance.UploadTests, with the subject taken from the Subject
    /// field.
    /// </summary>
    public void UploadTest()
    {
        if (ActiveTest != null)
        {
            string timeLimit = "No";
            if (File.Exists(Application.persistentDataPath + "/" + Profile.instance.accountInfo.Username + "/" + ActiveTest + ".json"))
            {
                string text = File.ReadAllText(Application.persistentDataPath + "/" + Profile.instance.accountInfo.Username + "/" + ActiveTest + ".json");
                string json = AES.Decrypt(text, "Knowledge");
                PlayerData data = JsonUtility.FromJson<PlayerData>(json);
                string path = Application.persistentDataPath + "/" + Profile.instance.accountInfo.Username + "/" + ActiveTest + ".json";
                if (data.TimeLimit)
                {
                    timeLimit = "Yes";
                }

                QueryManager.instance.UploadTests(path, ActiveTest, Subject.text, data.testSize, timeLimit, data.attempts, Profile.instance.accountInfo.Username);
            }
        }
    }
    /// <summary>
    /// Only records the target and sets the prompt text; the page is opened by a separate listener.
    /// </summary>
    public void BeginDelete(string nameoftest, string shortname, GameObject button)
    {
        ConfirmDeletionText.text = "Are you sure you want to delete " + shortname + "?";
        TestButtonToDelete = button;
        TestToDelete = nameoftest;
    }
    /// <summary>
    /// Tries the user's folder (or "_Offline") first, then "_Downloads". On success it destroys the
    /// row button and closes the page; otherwise the page stays open showing that the test could
    /// not be found.
    /// </summary>
    public void DeleteTest()
    {
        string path = Application.persistentDataPath + "/" + Profile.instance.accountInfo.Username + "/" + TestToDelete;
        if (Profile.instance.accountInfo.Username == string.Empty)
        {
            path = Application.persistentDataPath + "/_Offline/" + TestToDelete;
        }
        if (File.Exists(path))
        {
            File.Delete(path);
            Destroy(TestButtonToDelete);
            DeletePage.SetActive(false);
        }
        else
        {
            if (File.Exists(Application.persistentDataPath + "/_Downloads/" + TestToDelete))
            {
                File.Delete(Application.persistentDataPath + "/_Downloads/" + TestToDelete);
                Destroy(TestButtonToDelete);
                DeletePage.SetActive(false);
            }
            else
            {
                ConfirmDeletionText.text = "The test, " + TestToDelete + ", could not be located.";
            }
        }
    }
}
/// <summary>
/// The saved form of a test. JsonUtility needs the Serializable attribute and writes these public
/// fields.
/// </summary>
[System.Serializable]
class PlayerData
{
    public List<GemInfo> CreatedTest;
    public bool TimeLimit;
    public int testSize, allotedTime, attempts;
    public int id;
    public string Author;
}
