/*
 * Holds the serialized player save (level list, coins, share count, daily reward state) and the
 * rules for earning and spending coins and moving between level scenes. Save always queues a local
 * write on a thread-pool thread, but pushes JSON to cloud storage only after Initialize has run.
 * All level loads go through LoadLevel, which spends 2 coins to unlock a locked level, or shows a
 * prefab instead when 1 coin or fewer remain.
 */
using Assets.Scripts.LocalAchievments;
using GameLibrary.Persistence;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityExtension.Persistence;
using VoxelBusters.NativePlugins;

namespace Assets.PlayerInformations
{
    public class PlayerState
    {
        public const string PlayerStateKey = "PlayerState";

        private int coins;
        public const int MaxNumberShared = 3;
        private int numberOfTimesShared;
        private int dailyLevelPoints;
        private string languageCode;
        private bool isInitialized;

        public List<LevelProgressInfromation> Levels { get; set; }

        public int Coins
        {
            get { return coins; }
            set
            {
                coins = value;
            }
        }

        [XmlIgnore]
        public bool CanShare
        {
            // False once the player has shared 3 times.
            get { return NumberOfTimesShared < MaxNumberShared; }
        }

        public bool ResetLevelShown { get; set; }

        public int NumberOfTimesShared
        {
            get { return numberOfTimesShared; }
            set { numberOfTimesShared = value; }
        }

        public int DailyLevelPoints
        {
            get { return dailyLevelPoints; }
            set { dailyLevelPoints = value; }
        }

        public bool InitialStateSet { get; set; }

        public string DateLastDailyPointsForSaving { get; set; }

        [XmlIgnore]
        public DateTime DateLastDailyPoints
        {
            get
            {
                if (string.IsNullOrEmpty(DateLastDailyPointsForSaving))
                {
                    return DateTime.MinValue;
                }

                return DateTime.Parse(DateLastDailyPointsForSaving, CultureInfo.InvariantCulture);
            }
            set
            {
                DateLastDailyPointsForSaving = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Runs once per object; the flag is set before the final save so that save also reaches
        /// cloud storage.
        /// </summary>
        public void Initialize()
        {
            if (isInitialized)
            {
                return;
            }

            if (!InitialStateSet)
            {
                // A first-ever start grants 18 coins and backdates the daily timestamp by 23 h 58
                // min, so the first daily reward falls due two minutes later.
                Coins = 18;
                InitialStateSet = true;
                DateLastDailyPoints = DateTime.UtcNow - new TimeSpan(23, 58, 00);
            }

            // After more than 48 hours without collecting, the daily amount resets to 2.
            if ((DateTime.UtcNow - DateLastDailyPoints).TotalHours > 48)
            {
                DailyLevelPoints = 2;
            }

            isInitialized = true;
            Save();
        }

        public void CheckDailyReward()
        {
            // Needs more than 24 hours since the last collection and an existing reward view. Each
            // grant raises the next one by 1 up to a cap of 4, so from 2 the grants run 2, 3, 4,
            // 4.
            if ((DateTime.UtcNow - DateLastDailyPoints).TotalHours > 24 && DailyRewardViewModel.Instance != null)
            {
                DailyRewardViewModel.Instance.AddCoins(DailyLevelPoints);
                DateLastDailyPoints = DateTime.UtcNow;

                if (DailyLevelPoints < 4)
                {
                    DailyLevelPoints++;
                }

                Save();
            }
        }

        [XmlIgnore]
        public bool LastLevelFinished { get; set; }

        [XmlIgnore]
        public LevelProgressInfromation NextLevel
        {
            get
            {
                // Null when every level is finished.
                return Levels.FirstOrDefault(x => !x.LevelFinished);
            }
        }

        private LevelProgressInfromation currentLevel;

        [XmlIgnore]
        public LevelProgressInfromation CurrentLevel
        {
            get
            {
                if (currentLevel == null)
                {
                    Debug.LogWarning("Setting level, this should only happen when you directly start a level");
                    // Fallback when no level was chosen: matches the active scene name against
                    // LevelPath, and stays null if none matches.
                    currentLevel = Levels.FirstOrDefault(x => x.LevelPath == SceneManager.GetActiveScene().name);
                }

                return currentLevel;
            }

            set
            {
                currentLevel = value;
            }
        }

        public void LeveFinished()
        {
            // The achievement is counted only the first time a level is finished.
            if (!CurrentLevel.LevelFinished)
            {
                LocalAchievementManager.Instance.OnLevelFinished();
            }

            // The forced seed change saves once, and the finish flag is saved again before the
            // next level loads.
            CurrentLevel.UpdateSeed(true);

            CurrentLevel.LevelFinished = true;
            Save();
            LoadNextLevel();
        }

        public void LoadCurrentLevel()
        {
            var nextLevelCandidate = Levels.FirstOrDefault(x => !x.LevelFinished);

            if (nextLevelCandidate == null)
            {
                // When all levels are finished, the last one is replayed; an empty list makes Last
                // throw.
                nextLevelCandidate = Levels.Last();
            }

            LoadLevel(nextLevelCandidate.LevelIndex);
        }

        public void LoadNextLevel()
        {
            LastLevelFinished = true;
            // Past the last index, LoadLevel falls back to the final level.
            LoadLevel(this.CurrentLevel.LevelIndex + 1);
        }

        public void LoadLevel(int levelIndex)
        {
            var loadNextLevel = Levels.FirstOrDefault(x => x.LevelIndex == levelIndex);

            if (loadNextLevel == null)
            {
                loadNextLevel = Levels.Last();
            }

            if (!loadNextLevel.Unlocked)
            {
                // For example, 5 coins become 3 and the level is unlocked and saved; with 1 coin
                // the prefab is shown, no scene loads and CurrentLevel stays unchanged.
                if (Coins <= 1)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("WhatToDoNext"));
                    return;
                }
                else
                {
                    this.Coins -= 2;
                    loadNextLevel.Unlocked = true;
                    Save();
                }
            }

            CurrentLevel = loadNextLevel;
            SceneManager.LoadSceneAsync(loadNextLevel.LevelPath);
        }

        public void Save()
        {
            // The local file write runs off the main thread; before Initialize, only this local
            // write happens.
            System.Threading.ThreadPool.QueueUserWorkItem(x =>
            {
                GameSaveManager.Save(this, PlayerStateKey);
            });

            if (isInitialized)
            {
                var playerStateJson = ClassSerializer.Serialize(this);
                NPBinding.CloudServices.SetString(PlayerStateKey, playerStateJson);
            }
        }
    }
}
