/*
 * Checks how the player state is built from the cloud copy, the default state and the local save,
 * and how it is written back to both. Cloud reads and deserializes the cloud string stored under
 * PlayerStateKey, and GameSaveManager gives the local copy. Tests seed one or both stores, then
 * start the game or call Initialize, and compare the merged State field by field. The merge keeps
 * the further progress of each field, which is why some tests clear the local save before seeding
 * the cloud again.
 */
using System;
using System.Linq;
using Assets.PlayerInformations;
using Assets.Scripts.LocalAchievments;
using GameLibrary.Persistence;
using UnityStandIn;
using UnityExtension.Persistence;
using Xunit;

namespace Tests
{
    /// <summary>G2: the player's progress from the cloud, the shipped default and the local save.</summary>
    public class ProgressTests : GameTest
    {
        private static PlayerState Cloud()
        {
            return ClassSerializer.Deserialize<PlayerState>(NPBinding.CloudServices.GetString(PlayerState.PlayerStateKey));
        }

        [Fact]
        public void AFirstRunTakesTheDefaultWith18CoinsAndSavesItLocallyAndInTheCloud()
        {
            StartGame();
            WaitForSaves();
            Assert.Equal(10, State.Levels.Count);
            Assert.Equal(18, State.Coins);
            Assert.Equal(2, State.DailyLevelPoints);
            // The default puts the last daily reward just under a day ago: between 23 h 57 min and
            // 23 h 59 min before now.
            Assert.InRange((DateTime.UtcNow - State.DateLastDailyPoints).TotalMinutes, 23 * 60 + 57, 23 * 60 + 59);
            Assert.Equal(18, Cloud().Coins);
            Assert.Equal(18, GameSaveManager.Load<PlayerState>(PlayerState.PlayerStateKey).Coins);
        }

        [Fact]
        public void ProgressSurvivesARestart()
        {
            StartGame();
            State.Levels[0].LevelFinished = true;
            State.Levels[1].Unlocked = true;
            State.Coins = 9;
            State.Save();
            WaitForSaves();

            // A host reset followed by loading scene 0 acts as a restart. The privacy panel does
            // not come back, and the first unfinished level, Level2, loads with the saved 9 coins.
            Host.Reset();
            Host.LoadScene(0);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PrivacyPolicy>());
            Host.Step();
            Assert.Equal("Level2", Host.ActiveScene.name);
            Assert.Equal(9, State.Coins);
        }

        [Fact]
        public void LevelsAddedToTheDefaultLaterAreBroughtInByPosition()
        {
            CloudState(x =>
            {
                // A cloud state with only three levels is filled up to ten by index from the
                // default. The saved values of the first three are kept and level 4 stays locked.
                x.Levels = x.Levels.Take(3).ToList();
                x.Levels[0].LevelFinished = true;
                x.Levels[1].Unlocked = true;
                x.Levels[2].SetNewSeed(42);
            });
            Assert.Equal(10, State.Levels.Count);
            Assert.True(State.Levels[0].LevelFinished);
            Assert.True(State.Levels[1].Unlocked);
            Assert.Equal(42, State.Levels[2].Seed);
            Assert.False(State.Levels[3].Unlocked);
        }

        [Fact]
        public void TheLocalSaveIsMergedKeepingTheFurtherProgressOfEach()
        {
            var cloud = CloudState(x =>
            {
                x.Coins = 5;
                x.Levels[0].LevelFinished = true;
                x.Levels[1].SetNewSeed(7);
            });
            // A serialization round trip gives an independent copy, so the local edits do not
            // touch the cloud state.
            var local = ClassSerializer.Deserialize<PlayerState>(ClassSerializer.Serialize(cloud));
            local.Coins = 9;
            local.NumberOfTimesShared = 2;
            local.Levels[0].LevelFinished = false;
            local.Levels[2].Unlocked = true;
            local.Levels[1].DateTimeLastSeedGenerated = DateTime.UtcNow.AddDays(-3);
            local.Levels[1].Seed = 3;
            local.Levels[3].SetNewSeed(11);
            local.DateLastDailyPoints = DateTime.UtcNow.AddHours(1);
            local.DailyLevelPoints = 4;
            GameSaveManager.Save(local, PlayerState.PlayerStateKey);

            // Each field keeps the further value. Coins take 9 over 5, shares 2, LevelFinished
            // true over false, and Unlocked true. Level 1 keeps the cloud seed 7, set by
            // SetNewSeed just now, over the local 3 dated three days back. Level 3 keeps the newer
            // local seed 11. The daily points take 4 from the later local date.
            Assert.Equal(9, State.Coins);
            Assert.Equal(2, State.NumberOfTimesShared);
            Assert.Equal(4, State.DailyLevelPoints);
            Assert.True(State.Levels[0].LevelFinished);
            Assert.True(State.Levels[2].Unlocked);
            Assert.Equal(7, State.Levels[1].Seed);
            Assert.Equal(11, State.Levels[3].Seed);
        }

        [Fact]
        public void DailyPointsFallBackTo2WhenTheLastRewardIsMoreThan48HoursAway()
        {
            CloudState(x =>
            {
                x.DailyLevelPoints = 4;
                x.DateLastDailyPoints = DateTime.UtcNow.AddHours(-47);
            });
            State.Initialize();
            // With the last reward 47 hours ago, the 4 points are kept.
            Assert.Equal(4, State.DailyLevelPoints);

            WaitForSaves();
            // The local save from the first run holds 4 and would win the merge, so it is deleted
            // before the 49-hour case, which falls back to 2.
            GameSaveManager.Delete<PlayerState>(PlayerState.PlayerStateKey);
            Host.Reset();
            CloudState(x =>
            {
                x.DailyLevelPoints = 4;
                x.DateLastDailyPoints = DateTime.UtcNow.AddHours(-49);
            });
            State.Initialize();
            Assert.Equal(2, State.DailyLevelPoints);
        }

        [Fact]
        public void SaveWritesTheCloudOnlyOnceTheStateIsInitialized()
        {
            CloudState(x => x.Coins = 5);
            // Before Initialize, Save writes only locally, so the cloud keeps 5 while the local
            // save has 6. Initialize then merges and writes 6 to the cloud.
            State.Coins = 6;
            State.Save();
            WaitForSaves();
            Assert.Equal(5, Cloud().Coins);
            Assert.Equal(6, GameSaveManager.Load<PlayerState>(PlayerState.PlayerStateKey).Coins);

            State.Initialize();
            Assert.Equal(6, Cloud().Coins);
        }

        [Fact]
        public void AChangeFromAnotherDeviceIsMergedAndWithMoreFinishedLevelsOffersTheReload()
        {
            StartGame();
            var other = ClassSerializer.Deserialize<PlayerState>(ClassSerializer.Serialize(State));
            other.Coins = 30;
            // ChangeExternally signals a cloud change. A change in coins alone is merged without
            // any dialog.
            NPBinding.CloudServices.ChangeExternally(PlayerState.PlayerStateKey, ClassSerializer.Serialize(other));
            Assert.Equal(30, State.Coins);
            Assert.Null(NPBinding.UI.OpenDialog);

            // Once the other copy has more finished levels, the merge takes them and the "Progress
            // found" dialog opens. Answering Yes loads build index 1 and logs the change event.
            other.Levels[0].LevelFinished = other.Levels[1].LevelFinished = true;
            NPBinding.CloudServices.ChangeExternally(PlayerState.PlayerStateKey, ClassSerializer.Serialize(other));
            Assert.True(State.Levels[1].LevelFinished);
            Assert.Equal("Progress found", NPBinding.UI.OpenDialog.Title);

            NPBinding.UI.Answer("Yes");
            Host.Step();
            Assert.Equal(1, Host.ActiveScene.buildIndex);
            Assert.Contains("KeyValueStoreDidChangeExternally", Events);
        }

        [Fact]
        public void AChangedAchievementKeyMergesTheAchievements()
        {
            StartGame();
            var other = ClassSerializer.Deserialize<LocalAchievementManager>(ClassSerializer.Serialize(LocalAchievementManager.Instance));
            other.LocalAchievmentsOnLevelFinished.First(x => x.Id == "Adept").Step = 5;
            // A change under the achievement key merges achievements too, taking the higher step 5
            // for "Adept".
            NPBinding.CloudServices.ChangeExternally(LocalAchievementManager.LocalAchievementManagerKey, ClassSerializer.Serialize(other));
            Assert.Equal(5, LocalAchievementManager.Instance.LocalAchievmentsOnLevelFinished.First(x => x.Id == "Adept").Step);
        }
    }
}
