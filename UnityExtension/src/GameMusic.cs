using UnityEngine;

/// <summary>
/// Background music on the meta information object; off while the player has switched music off.
/// </summary>
public class GameMusic : MonoBehaviour
{
    public static GameMusic Instance
    {
        get { return FindObjectOfType<GameMusic>(); }
    }

    /// <summary>
    /// MuteGame stores -80 dB for off and -15 dB for on; a fresh install reads 0, so music is on.
    /// </summary>
    public bool MusicPlaying { get; private set; }

    private AudioSource AudioSource
    {
        get { return GetComponent<AudioSource>(); }
    }

    public void Awake()
    {
        if (PlayerPrefs.GetFloat("MusicVolume") >= -40f)
        {
            Play();
        }
    }

    public void Play()
    {
        MusicPlaying = true;
        AudioSource.Play();
    }

    public void Stop()
    {
        MusicPlaying = false;
        AudioSource.Stop();
    }

    public void Pause()
    {
        AudioSource.Pause();
    }

    public void Resume()
    {
        if (MusicPlaying)
        {
            AudioSource.UnPause();
        }
    }
}
