/*
 * Connects a volume slider and two mute buttons to the AudioManager found by tag. Each mute button
 * toggles the manager's flag and also flips its own icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeVolume : MonoBehaviour
{
    private AudioManager manager;
    public Slider slider;
    public Button MuteMusic, MuteSFX;
    public Image musicMute, sfxMute;
    void Start()
    {
        manager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
        slider.onValueChanged.AddListener(delegate (float a) { manager.EditVolume(slider.value); });
        MuteMusic.onClick.AddListener(manager.MuteMusic);
        MuteMusic.onClick.AddListener(MusicMute);
        MuteSFX.onClick.AddListener(manager.MuteSFX);
        MuteSFX.onClick.AddListener(SFXMute);
        // An enabled icon means the sound is on, so each icon starts hidden when its source is
        // already at zero volume.
        if (manager.PlaySource.volume == 0f)
        {
            musicMute.enabled = false;
        }
        if (manager.Beep.volume == 0f)
        {
            sfxMute.enabled = false;
        }
    }
    void MusicMute()
    {
        if (musicMute.enabled == true)
        {
            musicMute.enabled = false;
        }
        else
        {
            musicMute.enabled = true;
        }
    }
    void SFXMute()
    {
        if (sfxMute.enabled == true)
        {
            sfxMute.enabled = false;
        }
        else
        {
            sfxMute.enabled = true;
        }
    }
}
