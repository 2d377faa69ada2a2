/*
 * Covers the level select map, reached from a fresh game with level 1 finished. The constructor
 * presses and releases Escape to reach the map scene, then keeps the generator's transform for
 * tests that move or inspect the map. Button finds a level button by its caption and fails unless
 * exactly one button matches.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>G7: the level select map.</summary>
    public class MapTests : GameTest
    {
        private readonly Transform map;

        public MapTests()
        {
            StartGame();
            State.Levels[0].LevelFinished = true;
            // Escape is held for one frame and released in the next, so the map scene is active
            // before the generator is looked up.
            Host.SetKey(KeyCode.Escape, true);
            Host.Step();
            Host.SetKey(KeyCode.Escape, false);
            Host.Step();
            map = Object.FindObjectOfType<LevelSelectMapGenerator>().transform;
        }

        private static Text Button(string name)
        {
            return Object.FindObjectsOfType<LevelButtonViewModel>().Select(x => x.Text).Single(x => x.text == name);
        }

        [Fact]
        public void TheMapHasAButtonPerLevelFocusedOnTheFirstUnfinishedAndAClickLoadsItsLevel()
        {
            Assert.Equal(1, Host.ActiveScene.buildIndex);
            Assert.Equal(Enumerable.Range(1, 10).Select(x => "Level " + x), Object.FindObjectsOfType<LevelButtonViewModel>().Select(x => x.Text.text));
            // Level 1 is finished, so the camera is centred on Level 2, the first unfinished
            // level.
            Assert.Equal(Camera.main.transform.position.y, Button("Level 2").transform.position.y, 3);

            Click("Level Button(Clone)");
            Assert.Equal("Level1", Host.ActiveScene.name);
        }

        [Fact]
        public void PartsAreStackedUntil20SpotsPastTheLastLevelAndLimitTheDrag()
        {
            Host.Step(5);
            var parts = map.GetComponentsInChildren<MapPart>(true);
            // Ten levels give 11 parts, each 10 units above the one before. The drag limit MinY is
            // the last part's negated local y plus 5.
            Assert.Equal(11, parts.Length);
            for (var i = 1; i < parts.Length; i++) Assert.Equal(parts[i - 1].transform.position.y + 10, parts[i].transform.position.y, 3);
            Assert.Equal(-parts.Last().transform.localPosition.y + 5, map.GetComponent<MoveWithMouseDrag>().MinY, 3);
        }

        [Fact]
        public void ADragMovesTheMapWhichIsPushedBackPastItsLimits()
        {
            var start = map.position.y;
            Host.SetPointer(new Vector3(540, 900));
            Host.SetMouseButton(true);
            Host.Step();
            Host.SetPointer(new Vector3(540, 800));
            Host.Step();
            Host.SetMouseButton(false);
            Host.Step(5);
            Assert.True(map.position.y < start);

            // When the map is placed at y 20, beyond its limit, it is pushed back below 19 within
            // five frames.
            map.position = new Vector3(0, 20);
            Host.Step(5);
            Assert.True(map.position.y < 19);
        }

        [Fact]
        public void FarPartsAndButtonsAreHiddenAndShownAgainWhenNear()
        {
            Host.Step(5);
            var far = map.GetComponentsInChildren<MapPart>(true).Last().gameObject;
            var first = Button("Level 1").transform.parent.gameObject;
            Assert.False(far.activeSelf);
            // Dragging is disabled so the map is not pushed back while the last part is brought to
            // the origin.
            map.GetComponent<MoveWithMouseDrag>().enabled = false;
            map.position = new Vector3(0, -far.transform.localPosition.y);
            Host.Step(6);
            Assert.True(far.activeSelf);
            Assert.False(first.activeSelf);
        }

        [Fact]
        public void APurchaseIsAnnouncedOnceAndEscapeQuits()
        {
            // DidPurchase is static. Loading the map scene shows the thank-you popup and clears
            // the flag, so the announcement is made once.
            LevelSelectMapGenerator.DidPurchase = true;
            State.LoadLevel(1);
            Host.Step();
            Host.LoadScene(1);
            Assert.Equal("Thank you! Every level is unlocked.", Object.FindObjectOfType<PopupViewModel>().Message.text);
            Assert.False(LevelSelectMapGenerator.DidPurchase);

            Host.SetKey(KeyCode.Escape, true);
            Host.Step();
            Assert.True(Host.QuitRequested);
        }
    }
}
