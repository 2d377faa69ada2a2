/*
 * Shows progress toward the next unlock. It finds the first NextItem at or after the current
 * level, measures progress from the previous item's level, and animates the slider from 0 to that
 * ratio over 80 ticks. With no upcoming unlock, it hides itself.
 */
using Assets.PlayerInformations;
using GameLibrary;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NextItemViewModel : MonoBehaviour
{
    public List<NextItem> NextItems;
    public Slider Slider;

    float targetRatio;
    const int numberOfTimes = 80;
    int number = 1;

    public void Awake()
    {
        var currentLevelIndex = Player.Instance.PlayerState.CurrentLevel.LevelIndex;

        // SkipWhile stops at the first item not below the current level. With items sorted by
        // LevelIndex, that is the next unlock.
        var nextLevelWithUnlock = NextItems.SkipWhile(x=>x.LevelIndex < currentLevelIndex).FirstOrDefault();


        if (nextLevelWithUnlock != null)
        {
            var indexOfLastUnlock = NextItems.FindIndex(x => x.LevelIndex == nextLevelWithUnlock.LevelIndex) - 1;

            var lastSliderIndex = 0;

            if (indexOfLastUnlock >= 0)
            {
                lastSliderIndex = NextItems[indexOfLastUnlock].LevelIndex;
            }


            // Example: previous unlock at 5, next at 10, current 7 gives a range of 5 and a value
            // of 2.
            int range = (nextLevelWithUnlock.LevelIndex - lastSliderIndex);
            int value = currentLevelIndex - lastSliderIndex;

            Slider.value = 0;
            targetRatio = MathLibrary.GetRatio(value, range);
            InvokeRepeating("SetSlider", 0f, 0.025f);

            nextLevelWithUnlock.Image.SetActive(true);

        }
        else
        {

            gameObject.SetActive(false);
        }
    }

    public void SetSlider()
    {
        if (number > numberOfTimes)
        {
            CancelInvoke("SetSlider");
            return;
        }

        // The lerp factor is number × 0.0125, so it reaches 1 at the 80th tick, about 2 seconds at
        // 0.025 s per tick.
        Slider.value = Mathf.Lerp(0f, targetRatio, number * 0.025f / 2);

        number++;

    }
}
