/*
 * Checks the seeded level generator across many seeds. The same seed gives the same layout of
 * character pairs, decorations and tiles. The layout is kept in static lists and reused until
 * reset. Pair speeds, partner distances, decoration ground and spawn order follow fixed rules.
 * Most tests load a copy of the example's first level as a scene of their own, adjust the
 * generator before it runs, and compare whole layouts as single strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>G4: levels generated from a seed.</summary>
    public class GeneratorTests : GameTest
    {
        /// <summary>
        /// Flattens the current static layout into one string: pair positions, character and both
        /// multipliers, then each object's prefab and position, then the tile types. Two layouts
        /// can then be compared with one equality check.
        /// </summary>
        private static string Layout()
        {
            return string.Join(";", LevelGenerator.ObjectPairInfos.Select(x => x.Position1 + "" + x.Position2 + x.Character.name + x.MovmentMultiplier1 + "/" + x.MovmentMultiplier2)
                .Concat(LevelGenerator.ObjectsInfos.Select(x => x.Prefab.name + x.Position))
                .Concat(TileMapGenerator.TileInfos.Select(x => x.Type.ToString())));
        }

        /// <summary>A level of the example's scene code under its own name, changed before it wakes.</summary>
        private static LevelGenerator TestLevel(int seed, Action<LevelGenerator> change = null)
        {
            // The copy is registered under index 20. The builder runs on each load, so every call
            // gets a fresh generator with the given seed and changes applied.
            Host.RegisterScene(20, "Test Level", () =>
            {
                Example.Scenes.Level(1);
                var generator = Object.FindObjectOfType<LevelGenerator>();
                generator.SeedToUse = seed;
                if (change != null) change(generator);
            });
            // Clearing the stored pairs makes the next load generate a layout instead of reusing
            // the one left by the previous load.
            LevelGenerator.ObjectPairInfos = null;
            Host.LoadScene(20);
            return Object.FindObjectOfType<LevelGenerator>();
        }

        [Fact]
        public void TheSameSeedBuildsTheSameLayoutAndItIsReusedUntilReset()
        {
            StartGame();
            var first = Layout();
            // Without SeedToUse, the generator takes the seed stored for the first level in the
            // player state.
            Assert.Equal(State.Levels[0].Seed, Object.FindObjectOfType<LevelGenerator>().CurrentSeed);

            State.LoadLevel(1);
            Host.Step();
            Assert.Equal(first, Layout());

            // After ResetGenerator and ResetTileInfos the layout is built anew, and the same seed
            // must yield exactly the same string. Only a new seed may change it.
            Object.FindObjectOfType<LevelGenerator>().ResetGenerator();
            TileMapGenerator.ResetTileInfos();
            State.LoadLevel(1);
            Host.Step();
            Assert.Equal(first, Layout());

            Object.FindObjectOfType<LevelGenerator>().ResetGenerator();
            State.Levels[0].SetNewSeed(State.Levels[0].Seed + 1);
            State.LoadLevel(1);
            Host.Step();
            Assert.NotEqual(first, Layout());
        }

        [Fact]
        public void GenerateBuildsTheLevelAgainInsteadOfReusingTheLayout()
        {
            StartGame();
            var pairs = LevelGenerator.ObjectPairInfos;
            // Generate rebuilds even though a layout exists: a new list object of the same length
            // is expected.
            Object.FindObjectOfType<LevelGenerator>().Generate();
            Host.Step();
            Assert.NotSame(pairs, LevelGenerator.ObjectPairInfos);
            Assert.Equal(pairs.Count, LevelGenerator.ObjectPairInfos.Count);
        }

        [Fact]
        public void SeedToUseFixesTheLayoutAndWithoutACurrentLevelASeedIsDrawn()
        {
            TestLevel(5);
            var fixedLayout = Layout();
            TestLevel(5);
            Assert.Equal(fixedLayout, Layout());
            Assert.Equal(5, Object.FindObjectOfType<LevelGenerator>().CurrentSeed);

            // A seed of -1 fixes none. Without a current level the generator draws a seed, and two
            // draws are expected to differ. The finish text shows the scene's name.
            var first = TestLevel(-1).CurrentSeed;
            Assert.Equal("Test Level", Object.FindObjectOfType<OnLevelFinishedSuccessfull>().GetComponent<UnityEngine.UI.Text>().text);
            Assert.NotEqual(first, TestLevel(-1).CurrentSeed);
            Assert.NotEmpty(LevelGenerator.ObjectPairInfos);
        }

        [Fact]
        public void PairsUseEachCharacterOnceAndTheirSpeedsFollowTheEasyAndHardRule()
        {
            for (var seed = 1; seed <= 15; seed++)
            {
                // Movement multipliers are limited to 0 to 2. The asserts below widen their bounds
                // by 1e-4 for float rounding.
                TestLevel(seed, x => { x.MinMovementMultipler = 0; x.MaxMovementMultipler = 2; });
                var pairs = LevelGenerator.ObjectPairInfos;
                Assert.InRange(pairs.Count, 4, 9);
                Assert.Equal(pairs.Count, pairs.Select(x => x.Character).Distinct().Count());
                for (var i = 0; i < pairs.Count; i++)
                {
                    var first = Math.Abs(pairs[i].MovmentMultiplier1);
                    var second = pairs[i].MovmentMultiplier2;
                    // Even-indexed pairs get a negative first multiplier, so the sign alternates
                    // from pair to pair.
                    Assert.Equal(i % 2 == 0, pairs[i].MovmentMultiplier1 < 0);
                    // Worked bounds: for the first pair, a first speed of 0.8 allows a partner of
                    // 0.2 to 0.8, and 1.6 allows 1.6 to 1.7. For later pairs, 0.8 requires 1.4 to
                    // 2, and 1.6 allows 0.8 to 1.6.
                    if (i == 0 && first < 1) Assert.InRange(second, first / 4 - 1e-4, first + 1e-4);
                    else if (i == 0) Assert.InRange(second, first - 1e-4, first + (2 - first) / 4 + 1e-4);
                    else if (first < 1) Assert.InRange(second, (first + 2) / 2 - 1e-4, 2);
                    else Assert.InRange(second, first / 2 - 1e-4, first + 1e-4);
                }
            }
        }

        [Fact]
        public void PartnersStartFartherApartOnHarderLevels()
        {
            var far = new Dictionary<LevelGenerator.Difficulty, int>();
            foreach (var difficulty in new[] { LevelGenerator.Difficulty.Level1, LevelGenerator.Difficulty.Level10 })
            {
                far[difficulty] = 0;
                for (var seed = 1; seed <= 15; seed++)
                {
                    TestLevel(seed, x => x.DifficultyLevel = difficulty);
                    foreach (var pair in LevelGenerator.ObjectPairInfos)
                    {
                        // Offsets are rounded to whole units before measuring, and pairs more than
                        // 3 apart count as far.
                        var tiles = new Vector3((float)System.Math.Round(pair.Position2.x - pair.Position1.x), (float)System.Math.Round(pair.Position2.y - pair.Position1.y));
                        if (tiles.magnitude > 3) far[difficulty]++;
                    }
                }
            }
            // Over the same fifteen seeds, Level10 must produce more than one and a half times as
            // many far pairs as Level1.
            Assert.True(far[LevelGenerator.Difficulty.Level10] > 1.5 * far[LevelGenerator.Difficulty.Level1]);
        }

        [Fact]
        public void TreesAndDecorationsFollowTheNearestGroundAndInteractablesTheirRating()
        {
            // An interactable with rating 0 that is allowed on every tile type. It has no entry in
            // the expected table below, so placing it even once would fail the lookup.
            var never = new InteractableObject { Prefab = new GameObject("Never"), ProbabilityRating = 0, Types = Enum.GetValues(typeof(TileTypes)).Cast<TileTypes>().ToList() };
            for (var seed = 1; seed <= 10; seed++)
            {
                TestLevel(seed, x => { x.MinInteractableObjects = 2; x.InteractableObjects.Insert(0, never); });
                foreach (var info in LevelGenerator.ObjectsInfos)
                {
                    // The ground under an object is the tile whose position, relative to the map's
                    // bottom-left start, lies closest to it.
                    var ground = TileMapGenerator.TileInfos.OrderBy(x => Vector3.Distance(x.GetRelativePosition(TileMapGenerator.LeftBottomStarting, TileMapGenerator.TileWidhtAndHeight), info.Position)).First().Type;
                    var grass = ground == TileTypes.GrassDown || ground == TileTypes.GrassDownSandUp;
                    var expected = new Dictionary<string, bool>
                    {
                        { "Tree", grass }, { "Palm", !grass }, { "Flower", grass || ground == TileTypes.SandDownGrassUp }, { "Shell", !grass && ground != TileTypes.SandDownGrassUp }, { "Love", true },
                    };
                    Assert.True(expected[info.Prefab.name], info.Prefab.name + " on " + ground);
                }
                // Exactly MinInteractableObjects, two, Love objects are expected in every level.
                Assert.Equal(2, LevelGenerator.ObjectsInfos.Count(x => x.Prefab.name == "Love"));
            }
        }

        [Fact]
        public void PairsThenObjectsAppearOneAFrameWhileTheMovementIsHeld()
        {
            var generator = TestLevel(3);
            var input = Object.FindObjectOfType<SetMovementVector>();
            for (var i = 1; i <= LevelGenerator.ObjectPairInfos.Count; i++)
            {
                // Each frame adds one pair, that is two Block-tagged objects, while the player's
                // movement stays overwritten.
                Assert.Equal(2 * i, GameObject.FindGameObjectsWithTag("Block").Length);
                Assert.True(input.OverwriteMovement);
                Host.Step();
            }
            // Objects then appear one per frame. Once all are placed the movement is released, and
            // every Tree entry has a clone in the scene.
            Host.Step(LevelGenerator.ObjectsInfos.Count);
            Assert.False(input.OverwriteMovement);
            Assert.Equal(LevelGenerator.ObjectsInfos.Count(x => x.Prefab.name == "Tree"), Object.FindObjectsOfType<GameObject>().Count(x => x.name == "Tree(Clone)"));
            // The tile map is expected to hold 60 tiles, six by ten.
            Assert.Equal(6 * 10, Object.FindObjectsOfType<TileType>().Length);
        }
    }
}
