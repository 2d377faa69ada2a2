/*
 * Builds a level-select map by chaining randomly picked map-part prefabs and putting one level
 * button on each spawn spot, in the order of the player's level list. A coroutine started in Awake
 * builds the map over several frames. A repeating timer started inside it hides buttons and parts
 * that are far from the main camera, reading the same two lists as they grow. When building ends,
 * the lower drag limit is set from the last part.
 */
using Assets.PlayerInformations;
using Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using MathLibrary = GameLibrary.MathLibrary;

public class LevelSelectMapGenerator : MonoBehaviour
{
    public List<GameObject> MapParts;
    public List<Sprite> Images;

    private int MapPartsCount;
    public GameObject LevelButtonPrefab;
    public Canvas ButtonCanvas;

    /// <summary>
    /// Every created button, in creation order, read by the visibility timer and used as the
    /// fallback focus target.
    /// </summary>
    private readonly List<GameObject> levelButtons = new List<GameObject>();

    private readonly List<GameObject> mapAreas = new List<GameObject>();

    public IEnumerator GenerateLevel()
    {
        AnalyticsEvent.ScreenVisit("Menue");
        Player.Instance.PlayerState.CheckDailyReward();
        // The static flag is cleared before the message is shown, so the message appears only on
        // the first build after a purchase.
        if (DidPurchase)
        {
            DidPurchase = false;
            Assets.MessageBox.ShowMessage(Localizer.Instance.GetTranslation("MessageBox.Purchased"));
        }
        MapPart lastMapPart = null;
        int currentNumberOfSpawnSpots = 0;
        int numberOfLevels = Player.Instance.PlayerState.Levels.Count;
        bool mapFocusDone = false;
        // Started before any part exists, so new objects are culled as they are added.
        InvokeRepeating("UpdateVisibility", 0, 0.1f);
        // With 10 levels the loop stops once at least 30 spots are counted, and the last part may
        // overshoot that.
        while (currentNumberOfSpawnSpots < numberOfLevels + 20)
        {
            //Create a Random new MapPart
            var newMapPart = Instantiate(MathLibrary.GetRandom(MapParts));
            newMapPart.transform.position = new Vector3(0, -10f, 0);
            newMapPart.transform.SetParent(transform);
            //Place it correctly relativley to the last map part
            if (lastMapPart != null)
            {
                newMapPart.GetComponent<MapPart>().SetPosition(lastMapPart);
                foreach (var levelSpawnPosition in newMapPart.GetComponent<MapPart>().LevelSpawnPositions)
                {
                    // Spots past the last level are counted but left empty.
                    if (currentNumberOfSpawnSpots < numberOfLevels)
                    {
                        LevelProgressInfromation levelProgressInfromation = Player.Instance.PlayerState.Levels[currentNumberOfSpawnSpots];
                        GameObject newLevelButton = Instantiate(LevelButtonPrefab);
                        levelButtons.Add(newLevelButton);
                        newLevelButton.RectTransform().SetParent(ButtonCanvas.transform);
                        newLevelButton.RectTransform().SetPositionAndRotation(levelSpawnPosition.transform.position, Quaternion.identity);
                        LevelButtonViewModel viewModel = newLevelButton.GetComponent<LevelButtonViewModel>();
                        viewModel.Initialize(levelProgressInfromation);
                        // Focuses on the first unfinished level, at most once.
                        if (!mapFocusDone)
                        {
                            if (!levelProgressInfromation.LevelFinished)
                            {
                                mapFocusDone = true;
                                viewModel.FocusMapOnView();
                            }
                        }
                        newLevelButton.GetComponent<Image>().sprite = MathLibrary.GetRandom(Images);
                    }
                    currentNumberOfSpawnSpots++;
                }
            }
            mapAreas.Add(newMapPart);
            lastMapPart = newMapPart.GetComponent<MapPart>();
            // Until an unfinished level appears, the view follows the newest button, so a player
            // who has finished everything ends on the last one.
            if (!mapFocusDone)
            {
                if (levelButtons != null)
                {
                    if (levelButtons.Any())
                    {
                        levelButtons.Last().GetComponent<LevelButtonViewModel>().FocusMapOnView();
                    }
                }
            }
            // Yielding starts only after 15 spots, so the first parts are built in one frame.
            if (currentNumberOfSpawnSpots > 15)
            {
                yield return null;
            }
        }
        // The drag lower bound is the negated local y of the last part plus 5, so a part at -100
        // gives 105.
        GetComponent<MoveWithMouseDrag>().MinY = lastMapPart.transform.localPosition.y * -1 + 5;
    }

    // Use this for initialization
    private void Awake()
    {
        StartCoroutine(GenerateLevel());
    }

    // Update is called once per frame
    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public static bool DidPurchase = false;

    public void UpdateVisibility()
    {
        for (int i = 0; i < levelButtons.Count; i++)
        {
            var aButton = levelButtons[i];
            // Objects more than 55 units from the main camera are turned off and nearer ones
            // turned back on each time this runs.
            if (Vector3.Distance(aButton.transform.position, Camera.main.transform.position) > 55f)
            {
                aButton.SetActive(false);
            }
            else
            {
                aButton.SetActive(true);
            }
        }
        for (int i = 0; i < mapAreas.Count; i++)
        {
            var aMapArea = mapAreas[i];
            if (Vector3.Distance(aMapArea.transform.position, Camera.main.transform.position) > 55f)
            {
                aMapArea.SetActive(false);
            }
            else
            {
                aMapArea.SetActive(true);
            }
        }
    }
}
