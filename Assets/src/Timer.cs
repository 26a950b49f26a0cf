/*
 * Counts duration down each frame after Begin and shows it as minutes:seconds:hundredths in
 * timeText; Begin deactivates the object when TimeLimit is false, which stops Update and so the
 * countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{

	public float duration = 120;
	public float startTime;
	public Text timeText;
	private float seconds, minutes, miliseconds;
	private bool began = false;
	public bool TimeLimit = false;

	public void Begin()
	{
		startTime = Time.deltaTime;
		began = true;
		if (!TimeLimit)
			gameObject.SetActive(false);
	}

	void Update()
	{
		if (began && duration > 0)
		{
			duration -= Time.deltaTime - startTime;
			RunTimer();
		}
	}

	void RunTimer()
	{
		minutes = (int)(duration / 60);
		seconds = duration - minutes * 60;
		// Scales the fractional second to 0–99, e.g. 75.25 gives 1 minute, 15 seconds and about
		// 25.
		miliseconds = ((duration-minutes*60) - (int)seconds)*99;
		duration -= startTime;
		if (duration >= 0)
		{
			timeText.text = minutes + ":" + ((int)seconds).ToString("00") + ":" + miliseconds.ToString("00");
		}
		else
			timeText.text = "0:00:00";
	}
}
