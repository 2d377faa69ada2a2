/*
 * Toggle button for music or sound effects, chosen by IsMusic. A stored volume below -40 counts as
 * off. Awake sets the icon from PlayerPrefs; a missing key reads as 0, so it shows on. Effects
 * switch the mixer's EffectVolume between -6 and -80 and mirror the value in PlayerPrefs. Music
 * starts or stops GameMusic and stores -15 or -80.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class MuteGame : MonoBehaviour {

    public Sprite OnSprite;
    public Sprite OffSprite;

    public Color OnColor;
    public Color OffColor;

    public AudioMixer AudioMixer;

    private Image image;
    public bool IsMusic;

    public void Awake()
    {
        image = GetComponent<Image>();

        if(IsMusic)
        {
            var current = PlayerPrefs.GetFloat("MusicVolume");

            if (current < -40f)
            {
                image.sprite = OffSprite;
                image.color = OffColor;
            }
            else
            {
                image.sprite = OnSprite;
                image.color = OnColor;
            }


        }
        else
        {
            var current = PlayerPrefs.GetFloat("EffectVolume");

            if (current < -40f)
            {
                image.sprite = OffSprite;
                image.color = OffColor;
            }
            else
            {
                image.sprite = OnSprite;
                image.color = OnColor;
            }

        }



    }

    /// <summary>
    /// Wired to the button. It flips only the channel this instance controls.
    /// </summary>
    public void ChangeVolume()
    {
        
        if(IsMusic)
        {
            ChangeMusic();
        }
        else
        {
            ChangeEffect();
        }


    }

    private void ChangeEffect()
    {
        float current;
        // The state is read from the mixer, not from PlayerPrefs. If the mixer has no EffectVolume
        // parameter, nothing changes.
        if (AudioMixer.GetFloat("EffectVolume", out current))
        {
            if (current < -40f)
            {
                
                image.sprite = OnSprite;
                image.color = OnColor;

                AudioMixer.SetFloat("EffectVolume", -6f);
                PlayerPrefs.SetFloat("EffectVolume", -6f);


            }
            else
            {
                image.sprite = OffSprite;
                image.color = OffColor;

                AudioMixer.SetFloat("EffectVolume", -80f);
                PlayerPrefs.SetFloat("EffectVolume", -80f);

            }

            // Save writes the preference to disk now, so it persists even if the game exits
            // without a normal shutdown.
            PlayerPrefs.Save();
        }

    }

    private void ChangeMusic()
    {
        // Music state is judged by the stored preference. The mixer is not read or set here.
        if (PlayerPrefs.GetFloat("MusicVolume") < -40f)
        {
            image.sprite = OnSprite;
            image.color = OnColor;
            GameMusic.Instance.Play();

            PlayerPrefs.SetFloat("MusicVolume", -15f);
        }
        else
        {
            image.sprite = OffSprite;
            image.color = OffColor;
            GameMusic.Instance.Stop();

            PlayerPrefs.SetFloat("MusicVolume", -80f);

        }

        PlayerPrefs.Save();
    }
}
