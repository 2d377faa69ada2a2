/*
 * Keeps the player's achievement progress as one shared instance, mirrored to a cloud string store
 * and a local save file. On first use, Instance builds it from the cloud copy or from the
 * defaults. It then merges in the local file, keeping the higher step and any finished flag, and
 * subscribes to each level achievement's OnFinished. The level start and level finish hooks
 * advance the achievements and save both copies. Finishing an achievement grants coins, reports
 * analytics and raises OnAchievmentFinished, and failures are sent as custom analytics events
 * instead of being thrown.
 */
using Assets.PlayerInformations;
using GameLibrary.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.Analytics;
using UnityExtension.Persistence;

namespace Assets.Scripts.LocalAchievments
{
    public class LocalAchievementManager
    {
        public const string LocalAchievementManagerKey = "LocalAchievementManagerKey";
        public LocalAchievment Persistent { get; set; }
        /// <summary>
        /// Starting state used when no cloud copy exists. Instance adopts this very object, not a
        /// copy, so later progress also changes DefaultAchievementManager, including the Persistent
        /// that Initialize falls back to.
        /// </summary>
        public static readonly LocalAchievementManager DefaultAchievementManager = new LocalAchievementManager()
        {
            Persistent = new LocalAchievment()
            {
                Id = nameof(Persistent),
                MaxStep = 100,
                Step = 0,
            },
            LocalAchievmentsOnLevelFinished = new List<LocalAchievment>()
            {
                new LocalAchievment()
                {
                    Id = "Novice",
                    MaxStep = 3,
                    Step = 0,
                },
                new LocalAchievment()
                {
                    Id = "Apprentice",
                    MaxStep = 7,
                    Step = 0,
                },
                new LocalAchievment()
                {
                    Id = "Adept",
                    MaxStep = 15,
                    Step = 0,
                },
                new LocalAchievment()
                {
                    Id = "Expert",
                    MaxStep = 29,
                    Step = 0,
                },
                new LocalAchievment()
                {
                    Id = "Master",
                    MaxStep = 57,
                    Step = 0,
                },
                new LocalAchievment()
                {
                    Id = "Legend",
                    MaxStep = 100,
                    Step = 0,
                },
            }
        };

        private static LocalAchievementManager instance;
        public static LocalAchievementManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // The cloud copy is read first; an empty or missing string means first run, so
                    // the defaults are used and written back straight away.
                    var serializedLocalAchievementManager = NPBinding.CloudServices.GetString(LocalAchievementManagerKey);
                    if (string.IsNullOrEmpty(serializedLocalAchievementManager))
                    {
                        instance = DefaultAchievementManager;
                        instance.Save();
                    }
                    else
                    {
                        instance = ClassSerializer.Deserialize<LocalAchievementManager>(serializedLocalAchievementManager);
                    }

                    // The local save is merged into whatever came from the cloud, so neither
                    // source can lower progress: the higher step and any finished flag win.
                    var localFile = GameSaveManager.Load<LocalAchievementManager>(LocalAchievementManagerKey);
                    if (localFile != null)
                    {
                        instance.Synchronise(localFile);
                    }

                    instance.Initialize();
                }

                return instance;
            }
        }

        /// <summary>
        /// Restores a missing Persistent from the defaults and attaches Achievement_OnFinished to
        /// every entry in the level list. Persistent gets no handler here, so it never grants a
        /// reward through this path.
        /// </summary>
        public void Initialize()
        {
            try
            {
                if (Persistent == null)
                {
                    Persistent = DefaultAchievementManager.Persistent;
                }
                for (int i = 0; i < LocalAchievmentsOnLevelFinished.Count; i++)
                {
                    LocalAchievmentsOnLevelFinished[i].OnFinished += Achievement_OnFinished;
                }
            }
            catch(Exception e)
            {
                LogError(e);
            }
        }

        public event Action<LocalAchievment> OnAchievmentFinished;

        /// <summary>
        /// Runs for a level achievement that reports completion: three coins, an analytics unlock
        /// event, a save of both copies, then the listeners.
        /// </summary>
        private void Achievement_OnFinished(LocalAchievment localAchievment)
        {
            try
            {
                AchievementReward();
                AnalyticsEvent.AchievementUnlocked(localAchievment.Id);
                Save();
                OnAchievmentFinished?.Invoke(localAchievment);
            }
            catch (Exception e)
            {
                LogError(e);
            }

        }

        public List<LocalAchievment> LocalAchievmentsOnLevelFinished { get; set; }

        public void OnLevelFinished()
        {
            try
            {
                AnalyticsEvent.LevelComplete(Player.Instance.PlayerState.CurrentLevel.LevelIndex);
                // Loops over a copy so the loop is unaffected if handlers fired by Increase change
                // the list; one Save covers all the increments.
                var achievments = LocalAchievmentsOnLevelFinished.ToList();
                for (int i = 0; i < achievments.Count; i++)
                {
                    achievments[i].Increase();
                }
                Save();
            }
            catch(Exception e)
            {
                LogError(e);
            }
        }

        /// <summary>
        /// Only the Persistent counter moves at level start. Unlike the other hooks this has no
        /// try/catch, so a null Persistent throws to the caller.
        /// </summary>
        public void OnLevelStart()
        {
            Persistent.Increase();
            Save();
        }

        private static void AchievementReward()
        {
            GotCoins.Instance.AddCoins(3);
        }

        public void Save()
        {
            try
            {
                // The local file write runs on a thread-pool thread and may finish after this
                // method returns, while the cloud string is serialized synchronously from the
                // current state.
                ThreadPool.QueueUserWorkItem(x => GameSaveManager.Save(this, LocalAchievementManagerKey));
                NPBinding.CloudServices.SetString(LocalAchievementManagerKey, ClassSerializer.Serialize(this));
            }
            catch(Exception e)
            {
                LogError(e);
            }
        }

        /// <summary>
        /// Merges another manager into this one entry by entry, matching on Id. An Id with no local
        /// match yields a null target; SynchroniseAchievement catches and logs the resulting
        /// exception and skips only that entry.
        /// </summary>
        public void Synchronise(LocalAchievementManager otherLocalAchievementManager)
        {
            try
            {
                SynchroniseAchievement(otherLocalAchievementManager.Persistent);
                foreach (var achievment in otherLocalAchievementManager.LocalAchievmentsOnLevelFinished)
                {
                    SynchroniseAchievement(achievment);
                }
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }

        private void SynchroniseAchievement(LocalAchievment otherAchievement)
        {
            try
            {
                if (otherAchievement == null)
                    return;

                LocalAchievment currentAchievment = GetLocalAchievment(otherAchievement.Id);
                // Steps only ever rise: local 3 and other 5 becomes 5, while local 3 and other 2
                // stays 3.
                if (otherAchievement.Step > currentAchievment.Step)
                {
                    currentAchievment.Step = otherAchievement.Step;
                }
                if (otherAchievement.Finished)
                {
                    currentAchievment.Finished = true;
                }
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }

        private static void LogError(Exception e)
        {
            if (e == null)
            {
                AnalyticsEvent.Custom("Error no exception");

                return;
            }
            AnalyticsEvent.Custom("Error " + e.ToString());
        }

        /// <summary>
        /// Persistent is checked before the list, so a list entry sharing its Id is never returned;
        /// gives null when nothing matches.
        /// </summary>
        private LocalAchievment GetLocalAchievment(string id)
        {
            try
            {
                if (Persistent.Id == id)
                    return Persistent;

                return LocalAchievmentsOnLevelFinished.FirstOrDefault(x => x.Id == id);
            }
            catch (Exception e)
            {
                LogError(e);
                throw e;
            }
        }
    }
}
