/*
 * Plays the intro video once it is prepared, and loads scene 1 when playback is within two seconds
 * of the clip's end or when SkipIntro is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class SplashScreenControl : MonoBehaviour {

    public VideoPlayer IntroPlayer;

	void Start () {

        IntroPlayer.Prepare();
        StartCoroutine(RunLogos());
	}

    IEnumerator RunLogos() {
        yield return new WaitUntil(() => IntroPlayer.isPrepared);
        IntroPlayer.Play();

        while (IntroPlayer.time < IntroPlayer.clip.length - 2) {
            yield return null;
        }
        SceneManager.LoadScene(1);
        yield return null;
    }

    public void SkipIntro() {
        SceneManager.LoadScene(1);
    }
}
