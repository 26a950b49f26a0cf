using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that outlives scene loads; its own AudioSource plays the background music, and the
/// scene-tagged sources supply the clip and the effects.
/// </summary>
public class AudioManager : MonoBehaviour
{
    //makes managers static so they can be used from anywhere.
    public static AudioManager audioManager;
    public AudioSource Beep;
    public AudioSource RightAnswer;
    public AudioSource WrongAnswer;
    public AudioSource Music;
    public AudioSource PlaySource;
    public bool muteSFX = false;
    public bool muteMusic = false;
    public List<AudioClip> MusicList;
    // Use this for initialization
    void Awake()
    {
        //prevents multiples of the manager, ensuring only 1 manager spawns
        if (audioManager == null)
        {
            audioManager = this;
        }
        else if (audioManager != this)
        {
            // Destroy only takes effect at the end of the frame, so the duplicate returns here and
            // never subscribes to sceneLoaded.
            Destroy(gameObject);
            return;
        }

        //keeps the manager going through different scenes as audio prefabl

        DontDestroyOnLoad(gameObject);

        PlaySource = GetComponent<AudioSource>();

        // Each scene load rebinds the tagged sources, because objects from the previous scene are
        // gone.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "TestPlayer")
        {
            // The answer sounds only exist in the TestPlayer scene; outside it the references keep
            // whatever they held before.
            RightAnswer = GameObject.FindWithTag("CorrectSound").GetComponent<AudioSource>();
            WrongAnswer = GameObject.FindWithTag("WrongSound").GetComponent<AudioSource>();
        }
        // Every loaded scene must have objects tagged BeepSound and Music, or FindWithTag returns
        // null and this line throws.
        Beep = GameObject.FindWithTag("BeepSound").GetComponent<AudioSource>();
        Music = GameObject.FindWithTag("Music").GetComponent<AudioSource>();

        ChangeVolumes(Volume);
        PlayMusic();
    }
    /// <summary>
    /// Static, so the chosen level carries over to every scene load; 0.5 is the starting level.
    /// </summary>
    public static float Volume = 0.5f;

    public void MuteSFX() //function that will mute all effects in place for sfx
    {
        if (muteSFX == true)
        {
            muteSFX = false;
        }
        else
        {
            muteSFX = true;
        }
        ChangeVolumes(Volume);
    }
    public void MuteMusic() //function that will mute all effects in place for the background music
    {
        if (muteMusic == true)
        {
            muteMusic = false;
        }
        else
        {
            muteMusic = true;
        }
        ChangeVolumes(Volume);
    }
    public void EditVolume(float newVolume) //a function that will change the audio source volume for all sources.
    {
        Volume = newVolume;
        ChangeVolumes(Volume);

    }
    /// <summary>
    /// Music plays at 80% of the slider value, e.g. 0.5 gives 0.4. The answer sounds follow the beep,
    /// muteSFX included, and are only set when RightAnswer has been bound.
    /// </summary>
    private void ChangeVolumes(float newVolume)
    {
        if (muteSFX == false)
        {
            Beep.volume = newVolume;
        }
        else
        {
            Beep.volume = 0f;
        }
        if (RightAnswer != null)
        {
            RightAnswer.volume = Beep.volume;
            // Assumes WrongAnswer is bound whenever RightAnswer is, since both are set together in
            // TestPlayer.
            WrongAnswer.volume = Beep.volume;
        }
        if (muteMusic == false)
        {
            PlaySource.volume = newVolume * .8f;
        }
        else
        {
            PlaySource.volume = 0f;
        }
    }
    /// <summary>
    /// Copies the current scene's Music clip onto the persistent source and restarts it from the
    /// beginning.
    /// </summary>
    public void PlayMusic() //function to play the music for background
    {
        PlaySource.clip = Music.clip;

        PlaySource.Play();

    }
    public void PlayBeep()
    {
        Beep.Play();
    }
    public void PlayRight()
    {
        RightAnswer.Play();
    }//plays sounds for selectable effects
    public void PlayWrong()
    {
        WrongAnswer.Play();
    }

}
