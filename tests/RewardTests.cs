/*
 * Covers the daily reward, the coin effect that flies to the corner, and the local achievements
 * that step on finished levels and pay coins. Each test seeds the cloud state or the game-services
 * binding, then runs startup or calls the state directly. It checks coins, daily points, the
 * reward view texts, reported progress and logged events.
 */
using System;
using System.Linq;
using Assets.Scripts.LocalAchievments;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>G8 and G9: the daily reward, coins and achievements.</summary>
    public class RewardTests : GameTest
    {
        [Fact]
        public void ADayAfterTheLastRewardTheLevelPaysTheDailyPointsWithCoinsFlyingToTheCorner()
        {
            CloudState(x =>
            {
                x.Coins = 5;
                x.DateLastDailyPoints = DateTime.UtcNow.AddHours(-25);
            });
            // With the last reward 25 hours ago, startup pays the current 2 daily points (5 → 7)
            // and raises the points to 3.
            StartGame(1);
            Assert.Equal(7, State.Coins);
            Assert.Equal(3, State.DailyLevelPoints);
            Assert.Equal("+2", Object.FindObjectOfType<DailyRewardViewModel>().Text.text);
            Assert.Equal("7", Object.FindObjectOfType<GotCoins>().Text.text);
            var coins = Object.FindObjectsOfType<RandomizeCoinsEffect>();
            // Exactly two coin effects exist, and only the first is scheduled to save the state.
            Assert.Equal(new[] { true, false }, coins.Select(x => x.IsInvoking("SaveState")));

            Host.Step(20);
            // Twenty frames in, every coin has moved left of x = 980.
            Assert.True(coins.All(x => x.transform.position.x < 980));
            Host.Step(45);
            // After 45 more frames each coin is destroyed or inactive, and after 25 more all are
            // destroyed.
            Assert.True(coins.All(x => !x || !x.gameObject.activeSelf));
            Host.Step(25);
            Assert.True(coins.All(x => !x));

            // A first coin drawing the shortest flight still lives to save the state.
            typeof(RandomizeCoinsEffect).GetField("random", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new System.Random(146));
            GotCoins.Instance.AddCoins(1);
            Host.Step(50);
            // The cloud XML shows 8 coins, the 7 plus the one added, so the save scheduled on the
            // first coin ran.
            Assert.Contains("<Coins>8</Coins>", NPBinding.CloudServices.GetString("PlayerState"));
        }

        [Fact]
        public void ThePointsRiseToFourAndArePaidOnlyOnceADayAndOnlyWithARewardView()
        {
            CloudState(x =>
            {
                x.DailyLevelPoints = 4;
                x.DateLastDailyPoints = DateTime.UtcNow.AddHours(-25);
            });
            // Before startup no reward view exists, so the check pays nothing.
            State.CheckDailyReward();
            Assert.Equal(0, State.Coins);

            // Startup pays the 4 points, which stay at 4; a second check on the same day adds
            // nothing.
            StartGame();
            Assert.Equal(4, State.Coins);
            Assert.Equal(4, State.DailyLevelPoints);
            State.CheckDailyReward();
            Assert.Equal(4, State.Coins);
        }

        [Fact]
        public void FinishingLevelsStepsTheAchievementsWhichPayThreeCoinsOnceTheReportAtTheirEndSucceeds()
        {
            StartGame();
            LocalAchievment finished = null;
            LocalAchievementManager.Instance.OnAchievmentFinished += x => finished = x;
            for (var i = 0; i < 4; i++)
            {
                // Only the report on the third finished level fails.
                NPBinding.GameServices.ReportSucceeds = i != 2;
                State.LeveFinished();
                Host.Step();
                // Each finished level here takes 2 coins, so after three levels 18 − 6 remain.
                if (i == 2) Assert.Equal(18 - 6, State.Coins);
            }
            // Novice reaches its end on the third level, but that report fails, so it finishes
            // only on the fourth. It reports 4/3 × 100 and pays 3, leaving 18 − 8 + 3.
            Assert.Equal("Novice", finished.Id);
            Assert.Equal(4.0 / 3 * 100, NPBinding.GameServices.ReportedProgress["Novice"], 3);
            Assert.Equal(4.0 / 7 * 100, NPBinding.GameServices.ReportedProgress["Apprentice"], 3);
            Assert.Equal(5, NPBinding.GameServices.ReportedProgress["Persistent"]);
            Assert.Single(Events, "AchievementUnlocked");
            Assert.Equal(18 - 8 + 3, State.Coins);
        }

        [Fact]
        public void AnAchievementIsReportedOnlyWhenSignedInAndFinishesOnlyOnASuccessfulReportAtItsEnd()
        {
            var achievement = new LocalAchievment { Id = "Test", MaxStep = 2 };
            var finishes = 0;
            achievement.OnFinished += x => finishes++;
            NPBinding.GameServices.Available = false;
            // With services unavailable, nothing is reported and the achievement does not finish.
            achievement.Increase();
            achievement.Increase();
            Assert.False(achievement.Finished);
            Assert.Empty(NPBinding.GameServices.ReportedProgress);

            NPBinding.GameServices.Available = true;
            achievement.Increase();
            // Available but not signed in still reports nothing.
            Assert.Empty(NPBinding.GameServices.ReportedProgress);

            NPBinding.GameServices.LocalUser.Authenticate((x, y) => { });
            achievement.Increase();
            achievement.Increase();
            // After sign-in the step is 4 with MaxStep 2, reported as 4/2 × 100 = 200, and the
            // achievement finishes exactly once.
            Assert.Equal(4, achievement.Step);
            Assert.Equal(1, finishes);
            Assert.Equal(200, NPBinding.GameServices.ReportedProgress["Test"]);
        }

        [Fact]
        public void CopiesMergeToTheHigherProgressAndErrorsGoToAnalytics()
        {
            var manager = LocalAchievementManager.Instance;
            var other = new LocalAchievementManager
            {
                Persistent = new LocalAchievment { Id = "Persistent", Step = 9, Finished = true },
                LocalAchievmentsOnLevelFinished = new[] { new LocalAchievment { Id = "Novice", Step = 2 }, new LocalAchievment { Id = "Unknown", Step = 1 } }.ToList(),
            };
            manager.LocalAchievmentsOnLevelFinished[0].Step = 3;
            // Persistent takes the other copy's higher step 9 and its finished flag, and Novice
            // keeps the local 3 over 2. The "Unknown" id causes a NullReferenceException, which is
            // logged as an error event instead of escaping the call.
            manager.Synchronise(other);
            Assert.Equal(9, manager.Persistent.Step);
            Assert.True(manager.Persistent.Finished);
            Assert.Equal(3, manager.LocalAchievmentsOnLevelFinished[0].Step);
            Assert.Contains(Events, x => x.StartsWith("Error System.NullReferenceException"));
        }
    }
}
