/*
 * Runs the answering and scoring side of a test. A Gem click calls SetAnswers, which puts the
 * right and wrong answers on randomly chosen buttons wired to RightChoice or WrongChoice; these
 * handlers add to the score, count the question as answered and tell the gem. Update watches for
 * every question being answered or the time limit running out, then calls FinishedQuestions to
 * show the percentage and earned bytes, credit the profile and report the attempt. Questions that
 * GameControl put into ScoreboardQuestionDict and that were not answered correctly are listed at
 * the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

using System;
using System.IO;

public class ScoreboardControl : MonoBehaviour {
    public GameControl gameControl;
    public Timer timer;
    public static ScoreboardControl scoreboardControl;
    public List<GameObject> AnswerButtons;
    public GameObject QuestionContainer;
    public GameObject WrongAnswers;
    /// <summary>
    /// Sum of the gem values answered correctly; it is a float so that the percentage division is
    /// not integer division.
    /// </summary>
    float QuestionsAnsweredCorrectly = 0;
    /// <summary>
    /// Button indices used by the current question; SetAnswers and the choice handlers clear the
    /// listeners at these indices.
    /// </summary>
    int rightAnswer, wrongAnswer1, wrongAnswer2, wrongAnswer3;
    public Text NumOfQuesText;
    public Text QuesAnsCorText;
    public Gem gem;
    public int questionAnswered;
    public float scorePercentage;
    public Text PercentageText;
    public Text TokenText;
    public GameObject EndScreen;
    /// <summary>
    /// One single-pair dictionary per question, mapping description to right answer.
    /// </summary>
    public List<Dictionary<string, string>> ScoreboardQuestionDict = new List<Dictionary<string, string>>();
    public RectTransform background;
    public Scrollbar mainSlider;
    /// <summary>
    /// Vertical position of the background at start, the base that Scroll offsets from.
    /// </summary>
    float starting;

    /// <summary>
    /// Falls back to searching the scene the first time it is read.
    /// </summary>
    public static ScoreboardControl instance {
        get {
            if (!scoreboardControl) {
                scoreboardControl = FindObjectOfType(typeof(ScoreboardControl)) as ScoreboardControl;
            }
            return scoreboardControl;
        }
    }

    void Start() {
        starting = background.localPosition.y;
    }

    void Update() {
        // NumberOfQuestions stays 0 until a test is loaded, so nothing ends before then; the
        // EndScreen check makes FinishedQuestions run only once.
        if (gameControl.NumberOfQuestions > 0) {
            if (questionAnswered == gameControl.NumberOfQuestions && !EndScreen.activeInHierarchy) {
                FinishedQuestions();
            }
            if (timer.TimeLimit && timer.duration <= 0 && !EndScreen.activeInHierarchy) {
                FinishedQuestions();
            }
        }
        
    }

    /// <summary>
    /// Places Answers[0] on a random button as the right answer and Answers[1] to Answers[3] on the
    /// other three buttons, each on a distinct one.
    /// </summary>
    public void SetAnswers(string[] Answers) {
        // Clears listeners left by the previous question so a button does not call both handlers.
        AnswerButtons[rightAnswer].GetComponent<Button>().onClick.RemoveAllListeners();
        AnswerButtons[wrongAnswer1].GetComponent<Button>().onClick.RemoveAllListeners();
        AnswerButtons[wrongAnswer2].GetComponent<Button>().onClick.RemoveAllListeners();
        AnswerButtons[wrongAnswer3].GetComponent<Button>().onClick.RemoveAllListeners();

        rightAnswer = UnityEngine.Random.Range(0, 4);
        // A wrong index equal to rightAnswer marks that wrong answer as not yet placed.
        wrongAnswer1 = rightAnswer;
        wrongAnswer2 = rightAnswer;
        wrongAnswer3 = rightAnswer;

        AnswerButtons[rightAnswer].GetComponentInChildren<Text>().text = Answers[0];
        AnswerButtons[rightAnswer].GetComponent<Button>().onClick.AddListener(delegate { RightChoice(); });

        int randomNumber = UnityEngine.Random.Range(0, 4);
        foreach (GameObject button in AnswerButtons){
            button.SetActive(true);
        }
        // Each pass draws an index unused by any placed answer and gives it to the first unplaced
        // wrong answer; e.g. with the right answer at 2, passes might give 0, 3 and 1, after which
        // no wrong index equals 2 and the loop ends.
        while (rightAnswer == wrongAnswer1 || rightAnswer == wrongAnswer2 || rightAnswer == wrongAnswer3)
        {
            while (randomNumber == rightAnswer || randomNumber == wrongAnswer1 || randomNumber == wrongAnswer2 ||
                    randomNumber == wrongAnswer3)
            {
                randomNumber = UnityEngine.Random.Range(0, 4);
            }
            if (wrongAnswer1 == rightAnswer)
            {
                wrongAnswer1 = randomNumber;
                AnswerButtons[wrongAnswer1].GetComponentInChildren<Text>().text = Answers[1];
                AnswerButtons[wrongAnswer1].GetComponent<Button>().onClick.AddListener(delegate { WrongChoice(); });
                // An empty wrong answer leaves its button hidden.
                if (Answers[1] == string.Empty) {
                    AnswerButtons[wrongAnswer1].SetActive(false);
                }
                    
            }
            else if (wrongAnswer2 == rightAnswer)
            {
                wrongAnswer2 = randomNumber;
                AnswerButtons[wrongAnswer2].GetComponentInChildren<Text>().text = Answers[2];
                AnswerButtons[wrongAnswer2].GetComponent<Button>().onClick.AddListener(delegate { WrongChoice(); });
                if (Answers[2] == string.Empty) {
                    AnswerButtons[wrongAnswer2].SetActive(false);
                }
            }
            else if (wrongAnswer3 == rightAnswer)
            {
                wrongAnswer3 = randomNumber;
                AnswerButtons[wrongAnswer3].GetComponentInChildren<Text>().text = Answers[3];
                AnswerButtons[wrongAnswer3].GetComponent<Button>().onClick.AddListener(delegate { WrongChoice(); });
                if (Answers[3] == string.Empty) {
                    AnswerButtons[wrongAnswer3].SetActive(false);
                }
            }
            randomNumber = UnityEngine.Random.Range(0, 4);
        }
    }

    /// <summary>
    /// Adds the gem's value, so a value-3 gem counts three times as much as a value-1 gem, then
    /// removes the button listeners until the next gem is chosen.
    /// </summary>
    public void RightChoice()
    {
        QuestionsAnsweredCorrectly += gem.value;
        QuesAnsCorText.text = QuestionsAnsweredCorrectly.ToString();
        AnswerButtons[rightAnswer].GetComponent<Button>().onClick.RemoveAllListeners();
        AnswerButtons[wrongAnswer1].GetComponent<Button>().onClick.RemoveAllListeners();
        AnswerButtons[wrongAnswer2].GetComponent<Button>().onClick.RemoveAllListeners();
        AnswerButtons[wrongAnswer3].GetComponent<Button>().onClick.RemoveAllListeners();
        questionAnswered += 1;
        gem.Answered("correct");
        // Removes this question's entry so it is not listed as missed; breaking right away is
        // needed because changing the list ends the foreach enumeration with an error.
        foreach (Dictionary<string, string> dict in ScoreboardQuestionDict) {
            if (dict.ContainsKey(gem.description) && dict.ContainsValue(gem.rightAnswer)) {
                int index = ScoreboardQuestionDict.IndexOf(dict);
                ScoreboardQuestionDict.RemoveAt(index);
                break;
            }
        }

        gameControl.correct.Play();
    }

    /// <summary>
    /// Counts the question as answered without adding score; its entry stays in
    /// ScoreboardQuestionDict and is shown at the end.
    /// </summary>
    public void WrongChoice()
    {
        AnswerButtons[rightAnswer].GetComponent<Button>().onClick.RemoveAllListeners();
        AnswerButtons[wrongAnswer1].GetComponent<Button>().onClick.RemoveAllListeners();
        AnswerButtons[wrongAnswer2].GetComponent<Button>().onClick.RemoveAllListeners();
        AnswerButtons[wrongAnswer3].GetComponent<Button>().onClick.RemoveAllListeners();
        questionAnswered += 1;
        gem.Answered("notcorrect");

        gameControl.incorrect.Play();
    }

    void FinishedQuestions() {
        EndScreen.SetActive(true);
        // The score is the percentage of total question value, e.g. 7 of 10 gives 70.00%; one byte
        // is earned per full 20 percent, so 70 gives 3 bytes and 19.99 gives 0.
        scorePercentage = (QuestionsAnsweredCorrectly / gameControl.ValueOfQuestions) * 100;
        PercentageText.text = scorePercentage.ToString("f2") + "%";
        TokenText.text = "you earned " + ((int)scorePercentage / 20) + " byte";
        if ((int)scorePercentage / 20 != 1) {
            TokenText.text = TokenText.text + "s";
        }
        TokenText.text = TokenText.text + "!";
        DisplayQuestions();
        // With a profile, the bytes are added to its tokens and the message is rewritten with the
        // username or a generic opening plus the test name; only named accounts pass the tokens to
        // ProfileQuery and the attempt to QueryManager.
        if(Profile.instance != null){
            Profile.instance.accountInfo.Tokens += (int)scorePercentage / 20;
            if (Profile.instance.accountInfo.Username != string.Empty) {
                TokenText.text = Profile.instance.accountInfo.Username + " you earned " + (int)scorePercentage / 20 + " byte";
            }
            else {
                TokenText.text = "You earned " + (int)scorePercentage / 20 + " byte";
            }
            if ((int)scorePercentage / 20 != 1)
            {
                TokenText.text = TokenText.text + "s";
            }
            TokenText.text = TokenText.text + " on " + gameControl.TestName;

            if (Profile.instance.accountInfo.Username != string.Empty) {
                ProfileQuery.UpdateProfile(Profile.instance.accountInfo.Username, Profile.instance.accountInfo.Password, Profile.instance.accountInfo.Tokens);
                QueryManager.instance.SendAttempt(Profile.instance.accountInfo.Username, gameControl.TestID, scorePercentage);

            }
        }
    }
    
    /// <summary>
    /// Adds one container per remaining entry under WrongAnswers, with the first Text showing the
    /// question and the second showing its right answer.
    /// </summary>
    void DisplayQuestions() {
        GameObject missedQuestion;
        Text[] questionAndAnswer;
        foreach (Dictionary<string, string> info in ScoreboardQuestionDict) {
            missedQuestion = Instantiate(QuestionContainer);
            missedQuestion.transform.SetParent(WrongAnswers.transform);
            missedQuestion.transform.localPosition = Vector3.zero;
            missedQuestion.transform.localScale = Vector3.one;
            questionAndAnswer = missedQuestion.GetComponentsInChildren<Text>();
            foreach (KeyValuePair<string, string> pair in info) {
                questionAndAnswer[0].text = pair.Key;
                questionAndAnswer[1].text = pair.Value;
            }
        }
    }

    void SaveAttempt() {
        FileStream file;
        Dictionary<string, List<string>> scoreboard = new Dictionary<string, List<string>>();
        if (File.Exists(Application.persistentDataPath + "/Save_Data.dat")) {

            file = File.OpenWrite(Application.persistentDataPath + "/Save_Data.dat");
        }
        else {
            file = File.Create(Application.persistentDataPath + "/Save_Data.dat");
        }

    }

    public void Scroll() {
        // Moves the background up by the slider value times 60 per entry, plus one extra entry;
        // e.g. 4 entries with the slider at 0.5 move it 150 above its start.
        background.localPosition = new Vector2(background.localPosition.x, starting + (mainSlider.value*60*(ScoreboardQuestionDict.Count + 1)));
    }
}
