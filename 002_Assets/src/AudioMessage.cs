using UnityEngine;

public class AudioMessage : MonoBehaviour
{
    /// <summary>
    /// This field is read when the component is created, so an AudioManager must already have run
    /// Awake by then.
    /// </summary>
    private AudioManager manager = AudioManager.audioManager;
    /// <summary>
    /// The string passed in must be exactly "click", "right", "wrong" or "music"; anything else
    /// does nothing.
    /// </summary>
    public void OnClick(string type) //function that will take in an input so that effects can be played in a single function.
    {
        switch (type)
        {
            case "click":
                manager.PlayBeep();
                break;
            case "right":
                manager.PlayRight();
                break;
            case "wrong":
                manager.PlayWrong();
                break;
            case "music":
                manager.PlayMusic();
                break;
            default:
                break;
        }
    }
}
