/*
 * Sets the level name label and, after a completed level, plays applause and launches 22 fireworks
 * around the camera at random delays. It then clears the completion flag so the celebration
 * happens once.
 */
using Assets.PlayerInformations;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OnLevelFinishedSuccessfull : MonoBehaviour
{
    public AudioSource AudienceAudioSource;
    public AudioClip AudienceClapping;

    public GameObject FireworksPrefab;

    System.Random random = new System.Random();

    void Awake()
    {
        if (Player.Instance.PlayerState.LastLevelFinished)
        {
            AudienceAudioSource.PlayOneShot(AudienceClapping);
            for (int i = 0; i < 22; i++)
            {
                // The delays range from 0 to 1.999 seconds in millisecond steps.
                Invoke("SpawnFirework", (float)random.Next(0, 2000) / 1000);
            }

            Player.Instance.PlayerState.LastLevelFinished = false;
        }

        if (Player.Instance.PlayerState.CurrentLevel != null)
            GetComponent<Text>().text = Player.Instance.PlayerState.CurrentLevel.LevelName;
        else
            GetComponent<Text>().text = "Test Level";

    }

    void SpawnFirework()
    {
        var firework = Instantiate(FireworksPrefab);
        // Each firework lands from -3 to just under +3 units from the camera on both axes.
        firework.transform.position = new Vector2(Camera.main.transform.position.x + (float)random.Next(-3000, 3000) / 1000, Camera.main.transform.position.y + (float)random.Next(-3000, 3000) / 1000);



    }
}
