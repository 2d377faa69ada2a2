/*
 * Pauses the game's background music and plays this object's own song, but only when music is
 * already playing.
 */
using UnityEngine;

public class PlaySong : MonoBehaviour {

    public AudioSource SongSource;
    
	// Use this for initialization
	void Awake ()
	{
	    if (GameMusic.Instance.MusicPlaying)
	    {
	        GameMusic.Instance.Pause();
            SongSource.Play();
	    }
	}
}
