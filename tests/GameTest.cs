using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using Assets.PlayerInformations;
using Assets.Scripts.LocalAchievments;
using GameLibrary.Persistence;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityExtension.Persistence;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Every test starts afresh: the engine reset, an empty save folder, the game's static state
    /// cleared and the example's scenes and prefabs registered.
    /// </summary>
    public abstract class GameTest
    {
        /// <summary>
        /// Each test saves to a folder of its own; saves of the test before, which pick their path
        /// as they start on the thread pool, are let start first.
        /// </summary>
        protected GameTest()
        {
            WaitForSaves();
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            typeof(GameSaveManager).GetField("cachedDataPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Application.persistentDataPath);
            Host.Reset();
            typeof(LocalAchievementManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var defaults = LocalAchievementManager.DefaultAchievementManager;
            foreach (var achievement in defaults.LocalAchievmentsOnLevelFinished.Concat(new[] { defaults.Persistent }))
            {
                achievement.Step = 0;
                achievement.Finished = false;
                typeof(LocalAchievment).GetField("OnFinished", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(achievement, null);
            }
            LevelGenerator.ObjectPairInfos = null;
            LevelGenerator.ObjectsInfos = null;
            TileMapGenerator.ResetTileInfos();
            LevelSelectMapGenerator.DidPurchase = false;
            Example.Scenes.Register();
        }

        /// <summary>
        /// Saves run on the thread pool: a marker queued after them runs once they have all started,
        /// then the pool is let finish its work.
        /// </summary>
        protected static void WaitForSaves()
        {
            using (var started = new ManualResetEventSlim())
            {
                ThreadPool.QueueUserWorkItem(x => started.Set());
                started.Wait();
            }
            long completed;
            do
            {
                completed = ThreadPool.CompletedWorkItemCount;
                Thread.Sleep(30);
            }
            while (ThreadPool.PendingWorkItemCount > 0 || completed != ThreadPool.CompletedWorkItemCount);
        }

        protected static T Add<T>(string name = "Object") where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        private static readonly Vector3 Center = new Vector3(540, 960);

        /// <summary>A drag of the pointer from the screen's centre by a world distance, in steps the movement takes whole.</summary>
        protected static void Drag(Vector3 worldDelta, int steps = 0, int framesAfter = 1)
        {
            steps = steps > 0 ? steps : (int)(worldDelta.magnitude / 0.3f) + 1;
            var pixels = worldDelta * (Screen.height / (Camera.main.orthographicSize * 2));
            Host.SetPointer(Center);
            Host.Step();
            Host.SetMouseButton(true);
            Host.Step();
            for (var i = 1; i <= steps; i++)
            {
                Host.SetPointer(Center + pixels * i / steps);
                Host.Step();
            }
            Host.SetMouseButton(false);
            Host.Step(framesAfter);
        }

        protected static PlayerState State { get { return Player.Instance.PlayerState; } }

        protected static List<string> Events { get { return AnalyticsEvent.Events.Select(x => x.Key).ToList(); } }

        protected static void Click(string name)
        {
            Assert.True(Host.Click(UnityEngine.Object.FindObjectsOfType<Button>().First(x => x.name == name)), name);
            Host.Step();
        }

        /// <summary>Scene 0 as the player starts it, the privacy panel accepted.</summary>
        protected static void StartGame(int frames = 3)
        {
            Host.LoadScene(0);
            Host.Step();
            if (PlayerPrefs.GetInt("ShowedGDPR", 0) == 0) Click("Accept");
            Host.Step(frames);
        }

        /// <summary>Stores a player state in the cloud, as a device that played before left it.</summary>
        protected static PlayerState CloudState(Action<PlayerState> change)
        {
            var state = ClassSerializer.Deserialize<PlayerState>(Resources.Load<TextAsset>("DefaultPlayerState").text);
            state.InitialStateSet = true;
            state.DateLastDailyPoints = DateTime.UtcNow;
            change(state);
            NPBinding.CloudServices.SetString(PlayerState.PlayerStateKey, ClassSerializer.Serialize(state));
            return state;
        }
    }
}
