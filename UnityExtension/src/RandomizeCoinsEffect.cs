/*
 * Moves a spawned coin along a random curved path to (20, pixelHeight - 20), starts its scale
 * animation just before arrival, hides it on arrival and destroys it later. InstanciateCoins
 * spawns the coins under a chosen canvas, and only the first coin saves the player state.
 */
using System;
using System.Linq;
using Assets.PlayerInformations;
using DG.Tweening;
using UnityEngine;

public class RandomizeCoinsEffect : MonoBehaviour
{
    private static System.Random random = new System.Random();

    public const float MinTime = 0.2f;
    public const float MaxTime = 0.6f;

    private const float minOffset = 0.2f;
    private const float maxOffset = 0.9f;

    void Start()
    {
        // Duration from MinTime to MaxTime in 0.01 steps; e.g. a draw of 50 gives 0.4 seconds.
        var time = Mathf.Lerp(MinTime, MaxTime, random.Next(0, 100) / 100f);
        // Draws run from 0 to 99, so each fraction spans 0 to 0.99 and never reaches the upper
        // bound.
        var firstPositionOffset = Mathf.Lerp(minOffset, maxOffset, random.Next(0,100) / 100f);
        var secondPositionOffset = Mathf.Lerp(minOffset, maxOffset, random.Next(0,100) / 100f);

        // The bend point scales x toward 0 and lifts y toward the top; e.g. y 200, pixelHeight
        // 1080 and offset 0.5 give 630.
        transform.DOPath(new Vector3[]
        {
            new Vector3(transform.position.x * firstPositionOffset, Mathf.Lerp(transform.position.y, Camera.main.pixelHeight - 20, secondPositionOffset)),
            new Vector3(20, Camera.main.pixelHeight - 20)
        }, time, PathType.CatmullRom, PathMode.Full3D);
        // Scaling starts 0.15 s before arrival, and the object is removed 0.5 s after the latest
        // arrival, so the first coin lives to save the state.
        Invoke("BeginScale", time - 0.15f);
        Invoke("EndCoinEffect", time);
        Invoke("DestroyIt", MaxTime + 0.5f);
    }

    private void BeginScale()
    {
        GetComponent<DOTweenAnimation>().DOPlay();
    }

    private void EndCoinEffect()
    {
        gameObject.SetActive(false);
    }

    private void DestroyIt()
    {
        Destroy(gameObject);
    }

    public void SaveState()
    {
        Player.Instance.PlayerState.Save();
    }

    public static void InstanciateCoins(Vector3 startPosition, int numberOfCoins)
    {
        // Screen-space overlay canvases sort first by render mode enum order, and among them the
        // highest sortingOrder is chosen.
        var canvas = FindObjectsOfType<Canvas>().OrderBy(x => x.renderMode).ThenByDescending(x => x.sortingOrder).FirstOrDefault();

        for (int i = 0; i < numberOfCoins; i++)
        {
            var go = Instantiate(Resources.Load<GameObject>("GetCoinsEffect"));
            if (i == 0)
            {
                // The save runs at 0.8 s, after every coin has reached its target, which takes at
                // most 0.6 s.
                go.GetComponent<RandomizeCoinsEffect>().Invoke("SaveState", 0.8f);
            }
            go.transform.SetParent(canvas.transform);
            go.transform.position = startPosition;
        }

    }
}
