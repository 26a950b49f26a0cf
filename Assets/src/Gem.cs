/*
 * Holds one question and drives its gem on the board. GemInfo is the serializable form read from
 * test files. Gem is the clickable UI element: on a left click it shows its question and hands its
 * four answers and itself to ScoreboardControl, which later calls Answered with the result.
 */
using System.Collections; 
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Serializable so JsonUtility can fill it from the decrypted test file.
/// </summary>
[System.Serializable]
public class GemInfo
{
    public string description;
    public string rightAnswer;
    public List<string> wrongAnswers;
    private string temp;

    public int value = 1;
    public GemInfo(string newDescription, string newRightAnswer, List<string> newWrongAnswers, int newValue)
    {
        description = newDescription;
        rightAnswer = newRightAnswer;
        wrongAnswers = newWrongAnswers;
        value = newValue;
    }
}
public class Gem : MonoBehaviour, IPointerClickHandler {
    public string description;
    public string rightAnswer;
    public List<string> wrongAnswers;
    public Text descriptionContainer;
    public Image grayColor;
    public int value = 1;
    public Image Tier;

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Left) {
            descriptionContainer.text = description;
            // The right answer goes first because ScoreboardControl.SetAnswers relies on that
            // order, and wrongAnswers must hold at least three entries.
            string[] Answers = new string[] { rightAnswer, wrongAnswers[0], wrongAnswers[1], wrongAnswers[2] };
            ScoreboardControl.instance.SetAnswers(Answers);
            ScoreboardControl.instance.gem = this;
        }
    }

    /// <summary>
    /// Either result turns off raycasts so the gem cannot be clicked again; only the string
    /// "correct" counts as right.
    /// </summary>
    public void Answered(string answer) {
        if (answer == "correct") {
            GetComponentInChildren<ParticleSystem>().Play();
            gameObject.GetComponent<Image>().color = Color.clear;
            gameObject.GetComponent<Image>().raycastTarget = false;
        }
        else {
            gameObject.GetComponent<Image>().raycastTarget = false;
            StartCoroutine(FadeColor());
        }
    }
    public IEnumerator FadeColor() {
        Color fade = new Color(255, 255, 255, 0);
        while (grayColor.color.a != Color.white.a) {
            // Color.Lerp clamps t to 1, so the first step makes the overlay opaque white and the
            // loop stops after one frame.
            fade = Color.Lerp(fade, Color.white, 10.0f);
            grayColor.color = fade;
            yield return null;
            
        }
    }
}
