using UnityEngine;

public class AudioMessage : MonoBehaviour
{
    /// <summary>
    /// Read at each click, so the AudioManager may run Awake after this component is created.
    /// </summary>
    private AudioManager manager { get { return AudioManager.audioManager; } }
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
