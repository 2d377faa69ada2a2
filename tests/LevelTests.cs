/*
 * Exercises level loading, unlocking, seeds and completion against a freshly started game.
 * State.Levels is zero-based, while LoadLevel arguments and scene names count from one, so
 * LoadLevel(3) targets Levels[2] and the scene "Level3". Each test changes State, then calls
 * Host.Step so the scene load takes effect before Host.ActiveScene is read.
 */
using System;
using System.Linq;
using Assets.Scripts.LocalAchievments;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>G3: loading and unlocking levels.</summary>
    public class LevelTests : GameTest
    {
        public LevelTests()
        {
            // xUnit builds a new instance for each test, so every test starts from a newly started
            // game whose active scene is Level1, as the locked-level test relies on.
            StartGame();
        }

        [Fact]
        public void AnUnlockedLevelLoadsAndALockedOneCostsTwoCoinsAndIsSavedUnlocked()
        {
            State.LoadLevel(3);
            Host.Step();
            Assert.Equal("Level3", Host.ActiveScene.name);
            // Coins reads 16 after Level3 is unlocked and is still 16 after the already unlocked
            // Level1 loads, so only the locked level is charged.
            Assert.Equal(16, State.Coins);
            Assert.True(State.Levels[2].Unlocked);

            State.LoadLevel(1);
            Host.Step();
            Assert.Equal("Level1", Host.ActiveScene.name);
            Assert.Equal(16, State.Coins);
        }

        [Fact]
        public void WithOneCoinOrFewerALockedLevelShowsWhatToDoNextAndNothingLoads()
        {
            // One coin is below the two-coin price, so the load is refused and the active scene
            // stays Level1.
            State.Coins = 1;
            State.LoadLevel(3);
            Host.Step();
            Assert.Equal("Level1", Host.ActiveScene.name);
            Assert.Contains(Object.FindObjectsOfType<GameObject>(), x => x.name == "WhatToDoNext(Clone)");
            Assert.False(State.Levels[2].Unlocked);
        }

        [Fact]
        public void AnIndexPastTheEndGivesTheLastLevel()
        {
            // With ten levels, an index of 99 falls back to the last one, Level10.
            State.LoadLevel(99);
            Host.Step();
            Assert.Equal("Level10", Host.ActiveScene.name);
        }

        [Fact]
        public void LoadCurrentLevelPicksTheFirstUnfinishedElseTheLast()
        {
            // Level 1 is finished and level 2 is unlocked but unfinished, so Level2 is the first
            // unfinished level; once every level is finished, the last level is chosen.
            State.Levels[0].LevelFinished = true;
            State.Levels[1].Unlocked = true;
            State.LoadCurrentLevel();
            Host.Step();
            Assert.Equal("Level2", Host.ActiveScene.name);

            foreach (var level in State.Levels) level.LevelFinished = level.Unlocked = true;
            State.LoadCurrentLevel();
            Host.Step();
            Assert.Equal("Level10", Host.ActiveScene.name);
        }

        [Fact]
        public void ASeedIsRerolledAtMostOnceADayUnlessForced()
        {
            var level = State.Levels[4];
            // Right after SetNewSeed(5), an unforced UpdateSeed keeps 5. Forcing rerolls it, and
            // so does an unforced call once DateTimeLastSeedGenerated is 25 hours back, past one
            // day.
            level.SetNewSeed(5);
            level.UpdateSeed();
            Assert.Equal(5, level.Seed);

            level.UpdateSeed(true);
            Assert.NotEqual(5, level.Seed);

            level.Seed = 5;
            level.DateTimeLastSeedGenerated = DateTime.UtcNow.AddHours(-25);
            level.UpdateSeed();
            Assert.NotEqual(5, level.Seed);
        }

        [Fact]
        public void FinishingALevelLoadsTheNextAndStepsTheAchievementsOnlyTheFirstTime()
        {
            var novice = LocalAchievementManager.Instance.LocalAchievmentsOnLevelFinished.First(x => x.Id == "Novice");
            var seed = State.CurrentLevel.Seed;
            State.LeveFinished();
            Host.Step();
            Assert.True(State.Levels[0].LevelFinished);
            Assert.NotEqual(seed, State.Levels[0].Seed);
            Assert.Equal(1, novice.Step);
            Assert.Equal("Level2", Host.ActiveScene.name);
            Assert.Equal(16, State.Coins);

            // Finishing the already finished level again must leave the Novice step at 1.
            State.CurrentLevel = State.Levels[0];
            State.LeveFinished();
            Assert.Equal(1, novice.Step);
        }

        [Fact]
        public void OnlyABoughtFirstProductUnlocksEveryLevelAlsoWhenARetriedRequestSucceeds()
        {
            Assert.False(State.Levels[1].Unlocked);

            NPBinding.Billing.MarkPurchasedForTest(NPBinding.Billing.Products[0]);
            // FailingRequests is 3, yet every level must be unlocked as soon as the single
            // RequestForBillingProducts call returns.
            NPBinding.Billing.FailingRequests = 3;
            NPBinding.Billing.RequestForBillingProducts();
            Assert.True(State.Levels.All(x => x.Unlocked));
        }
    }
}
