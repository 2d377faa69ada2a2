using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Collections.Generic;
using Assets.PlayerInformations;
using Assets.Scripts.LocalAchievments;
using GameLibrary.Persistence;
using UnityEngine.Analytics;
using UnityEngine.UI;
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
        [ModuleInitializer]
        internal static void UseOwnSaveFolder()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        }

        protected GameTest()
        {
            Host.Reset();
            WaitForSaves();
            foreach (var file in Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories)) File.Delete(file);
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

        /// <summary>Saves run on the thread pool; waits until they are written.</summary>
        protected static void WaitForSaves()
        {
            while (ThreadPool.PendingWorkItemCount > 0) Thread.Sleep(5);
            Thread.Sleep(30);
        }

        protected static T Add<T>(string name = "Object") where T : Component
        {
            return new GameObject(name).AddComponent<T>();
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
