/*
 * Singleton MonoBehaviour that runs startup and keeps the player's save consistent across cloud
 * key-value storage, a local save and a bundled default. Awake starts a coroutine that waits for
 * the GDPR flag, subscribes to cloud and billing events and starts both services. The
 * cloud-initialised callback, after up to two retries, calls StartupGame, which initialises the
 * PlayerState, signs in to game services and loads the first level. The PlayerState property
 * merges the three sources on first read, and later external cloud changes are merged into it the
 * same way.
 */
using Assets.PlayerInformations;
using Assets.Scripts.LocalAchievments;
using GameLibrary.Persistence;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityExtension.Persistence;
using VoxelBusters.NativePlugins;

namespace Assets.PlayerInformations
{
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Cached on first Instance read: a Player already in the scene, or one created from the
        /// "MetaInformation" resource prefab.
        /// </summary>
        private static Player instance = null;

        public List<CharactersList> AllCharacters;
        public Text DebugText;
        /// <summary>
        /// Null until the first PlayerState read builds it; later reads return this cached object.
        /// </summary>
        private PlayerState playerState;

        public PlayerState PlayerState
        {
            get
            {
                if (playerState == null)
                {
                    // On first read, empty cloud storage is seeded with the bundled default JSON
                    // and written back, so cloud and local copy start from the same data.
                    var cloudJson = NPBinding.CloudServices.GetString(PlayerState.PlayerStateKey);
                    var defaultPlayerStateJson = Resources.Load<TextAsset>("DefaultPlayerState").text;

                    if (string.IsNullOrEmpty(cloudJson))
                    {
                        cloudJson = defaultPlayerStateJson;
                        NPBinding.CloudServices.SetString(PlayerState.PlayerStateKey, defaultPlayerStateJson);
                    }

                    // The default is deserialized on its own so it can supply levels the saved
                    // copy lacks; if the cloud JSON deserializes to null, the default is used as
                    // it is.
                    var defaultPlayerState = ClassSerializer.Deserialize<PlayerState>(defaultPlayerStateJson);
                    playerState = ClassSerializer.Deserialize<PlayerState>(cloudJson);

                    if (playerState == null)
                    {
                        playerState = defaultPlayerState;
                    }
                    else
                    {
                        SynchroniseLevels(defaultPlayerState, playerState);
                    }

                    // The local save under the same key is merged last, raising flags, coins and
                    // share count where the local copy holds more; the null check covers a default
                    // that also deserialized to null.
                    var playerStateFromPersistantLocation = GameSaveManager.Load<PlayerState>(PlayerState.PlayerStateKey);

                    if (playerStateFromPersistantLocation != null)
                    {
                        if (playerState == null)
                        {
                            playerState = playerStateFromPersistantLocation;
                        }
                        else
                        {
                            SynchronisePlayerState(playerStateFromPersistantLocation, playerState);
                        }
                    }
                }

                return playerState;
            }
            set
            {
                // Replacing the state writes it to cloud storage only; no local save is made here.
                playerState = value;
                NPBinding.CloudServices.SetString(PlayerState.PlayerStateKey, ClassSerializer.Serialize(playerState));
            }
        }

        /// <summary>
        /// Runs only when the default lists more levels than the save. The save then takes the
        /// default's list object, and progress is copied back by position, not by LevelIndex: with
        /// 5 saved and 8 default levels, entries 0 to 4 regain their progress and 5 to 7 stay as in
        /// the default.
        /// </summary>
        private static void SynchroniseLevels(PlayerState defaultPlayerState, PlayerState playerState)
        {
            if (defaultPlayerState.Levels.Count > playerState.Levels.Count)
            {
                var originalLevels = playerState.Levels.ToList();
                playerState.Levels = defaultPlayerState.Levels;

                for (int i = 0; i < originalLevels.Count; i++)
                {
                    // Flags are copied only when true, so a true value already in the default is
                    // never cleared.
                    if (originalLevels[i].Unlocked)
                    {
                        playerState.Levels[i].Unlocked = originalLevels[i].Unlocked;
                    }

                    if (originalLevels[i].LevelFinished)
                    {
                        playerState.Levels[i].LevelFinished = originalLevels[i].LevelFinished;
                    }

                    // Seed and timestamp are copied together so the newer seed keeps its own
                    // generation time.
                    if (playerState.Levels[i].DateTimeLastSeedGenerated < originalLevels[i].DateTimeLastSeedGenerated)
                    {
                        playerState.Levels[i].DateTimeLastSeedGenerated = originalLevels[i].DateTimeLastSeedGenerated;
                        playerState.Levels[i].Seed = originalLevels[i].Seed;
                    }
                }

                // Saving happens only when the level list was replaced.
                playerState.Save();
            }
        }

        public static Player Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<Player>();

                    if (instance == null)
                    {
                        instance = Instantiate(Resources.Load<GameObject>("MetaInformation")).GetComponent<Player>();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Yields one frame at a time until PrivacyPolicy stores ShowedGDPR = 1; nothing below runs
        /// before that.
        /// </summary>
        private IEnumerator StartupCourutine()
        {
            // Check if the gpdr banner has been shown
            while (PlayerPrefs.GetInt("ShowedGDPR", 0) == 0)
            {
                yield return null;
            }

            // Register callback to know request for products has been successfully completed or failed
            ShowSubText("Startup.InitializeCloudService");
            AnalyticsEvent.GameStart();
            // Handlers are attached before the billing request and cloud initialisation below are
            // sent, so their completion events reach this object.
            CloudServices.KeyValueStoreDidInitialiseEvent += CloudServices_KeyValueStoreDidInitialiseEvent;
            CloudServices.KeyValueStoreDidChangeExternallyEvent += CloudServices_KeyValueStoreDidChangeExternallyEvent;
            Billing.DidFinishRequestForBillingProductsEvent += Billing_DidFinishRequestForBillingProductsEvent;

            // Send a request to get metadata for products
            NPBinding.Billing.RequestForBillingProducts();
            NPBinding.CloudServices.Initialise();

            // Keeps this object and its event subscriptions alive across scene loads.
            DontDestroyOnLoad(this);
            yield return null;
        }

        public void Awake()
        {
            StartCoroutine(StartupCourutine());
        }

        public void AddDebugText(string text)
        {
            DebugText.text += Environment.NewLine + text;
        }

        private void ShowSubText(string key, params object[] parameters)
        {
            // If no object carries this tag, the message is not shown and no error is raised.
            var subTextObject = GameObject.FindGameObjectWithTag("StartupSubText ");

            if (subTextObject != null)
            {
                subTextObject.GetComponent<Text>().text = Localization.Localizer.Instance.GetTranslation(key, parameters);
            }
        }

        private const int maxRetriesFetchBilling = 3;
        /// <summary>
        /// Counts re-requests after billing errors and is never reset: if every attempt fails,
        /// errors 1 to 3 each send a new request and the fourth error stops, so at most four
        /// requests are made.
        /// </summary>
        private int retriesFetchBilling = 0;
        private void Billing_DidFinishRequestForBillingProductsEvent(BillingProduct[] _products, string _error)
        {
            if (_error != null)
            {
                if (retriesFetchBilling < maxRetriesFetchBilling)
                {
                    retriesFetchBilling++;
                    NPBinding.Billing.RequestForBillingProducts();
                }

                return;
            }

            // Only the first returned product is checked; if it is purchased, every level is
            // unlocked and saved.
            if (_products != null && _products.Any())
            {
                // Check if the products are purchased or not and update the UI accordingly
                if (NPBinding.Billing.IsProductPurchased(_products[0]))
                {
                    foreach (var level in this.PlayerState.Levels)
                    {
                        level.Unlocked = true;
                    }

                    this.PlayerState.Save();
                }
            }
        }

        private void CloudServices_KeyValueStoreDidChangeExternallyEvent(eCloudDataStoreValueChangeReason _reason, string[] _changedKeys)
        {
            AnalyticsEvent.Custom("KeyValueStoreDidChangeExternally");
            // The player state and the achievements are each handled only when their own key is
            // among the changed keys.
            this.SynchronisePlayerState(_changedKeys);

            if (_changedKeys != null && _changedKeys.Contains(LocalAchievementManager.LocalAchievementManagerKey))
            {
                var achievementCloudJson = NPBinding.CloudServices.GetString(LocalAchievementManager.LocalAchievementManagerKey);

                if (!string.IsNullOrEmpty(achievementCloudJson))
                {
                    var achievementManager = ClassSerializer.Deserialize<LocalAchievementManager>(achievementCloudJson);
                    LocalAchievementManager.Instance.Synchronise(achievementManager);
                }
            }
        }

        private void SynchronisePlayerState(string[] _changedKeys)
        {
            if (_changedKeys != null && _changedKeys.Contains(PlayerState.PlayerStateKey))
            {
                var playerStateJson = NPBinding.CloudServices.GetString(PlayerState.PlayerStateKey);

                if (!string.IsNullOrEmpty(playerStateJson))
                {
                    var playerState = ClassSerializer.Deserialize<PlayerState>(playerStateJson);
                    // Finished levels are counted before merging, because the merge raises the
                    // local count. With 7 finished in the cloud copy and 4 locally, the merge runs
                    // and the dialog is shown.
                    var levelsWithSynch = playerState.Levels.Count(x => x.LevelFinished);
                    var levelsWithoutSynch = this.PlayerState.Levels.Count(x => x.LevelFinished);

                    SynchronisePlayerState(playerState, this.PlayerState);

                    if (levelsWithSynch > levelsWithoutSynch)
                    {
                        NPBinding.UI.ShowAlertDialogWithMultipleButtons(Localization.Localizer.Instance.GetTranslation("Startup.Synchronize.Header"),
                                                                        Localization.Localizer.Instance.GetTranslation("Startup.Synchronize.Text"),
                                                                        new[] { Localization.Localizer.Instance.GetTranslation("Startup.Synchronize.Yes"),
                                                                                Localization.Localizer.Instance.GetTranslation("Startup.Synchronize.No") },
                                                                        x =>
                                                                        {
                                                                            // The pressed button's label is compared with the
                                                                            // translated "Yes" text; choosing it loads scene 1.
                                                                            if (x == Localization.Localizer.Instance.GetTranslation("Startup.Synchronize.Yes"))
                                                                            {
                                                                                SceneManager.LoadScene(1);
                                                                            }
                                                                        });
                    }
                }
            }
        }

        /// <summary>
        /// Merges the other state into the current one and saves it. Levels are matched by
        /// LevelIndex; missing ones are appended and the list is re-sorted. Finished and unlocked
        /// flags are ORed, so neither is lost. The newer seed wins, coins and share count take the
        /// larger value, and daily points follow the later date. With current coins 5 and other 9,
        /// the result is 9.
        /// </summary>
        private static void SynchronisePlayerState(PlayerState otherPlayerState, PlayerState currentPlayerState)
        {
            AnalyticsEvent.Custom("SynchronisePlayerState");

            if (otherPlayerState == null || otherPlayerState.Levels == null)
            {
                return;
            }

            foreach (var levelUpdatedFromExternal in otherPlayerState.Levels)
            {
                // Assumes the current state's level list is not null; only the other state's list
                // is checked above.
                var currentPlayerStateCorrespondingLevel = currentPlayerState.Levels.FirstOrDefault(x => x.LevelIndex == levelUpdatedFromExternal.LevelIndex);

                if (currentPlayerStateCorrespondingLevel == null)
                {
                    currentPlayerState.Levels.Add(levelUpdatedFromExternal);
                    currentPlayerState.Levels = currentPlayerState.Levels.OrderBy(x => x.LevelIndex).ToList();
                    continue;
                }

                currentPlayerStateCorrespondingLevel.LevelFinished |= levelUpdatedFromExternal.LevelFinished;
                currentPlayerStateCorrespondingLevel.Unlocked |= levelUpdatedFromExternal.Unlocked;

                if (levelUpdatedFromExternal.DateTimeLastSeedGenerated > currentPlayerStateCorrespondingLevel.DateTimeLastSeedGenerated)
                {
                    currentPlayerStateCorrespondingLevel.Seed = levelUpdatedFromExternal.Seed;
                    currentPlayerStateCorrespondingLevel.DateTimeLastSeedGenerated = levelUpdatedFromExternal.DateTimeLastSeedGenerated;
                }
            }

            if (otherPlayerState.Coins > currentPlayerState.Coins)
            {
                currentPlayerState.Coins = otherPlayerState.Coins;
            }

            if (otherPlayerState.NumberOfTimesShared > currentPlayerState.NumberOfTimesShared)
            {
                currentPlayerState.NumberOfTimesShared = otherPlayerState.NumberOfTimesShared;
            }

            if (currentPlayerState.DateLastDailyPoints < otherPlayerState.DateLastDailyPoints)
            {
                currentPlayerState.DateLastDailyPoints = otherPlayerState.DateLastDailyPoints;
                currentPlayerState.DailyLevelPoints = otherPlayerState.DailyLevelPoints;
            }

            currentPlayerState.Save();
        }

        public void OnDestroy()
        {
            AnalyticsEvent.GameOver();
            // The events are static, so the handlers must be removed here, or they would keep
            // calling into a destroyed instance.
            CloudServices.KeyValueStoreDidChangeExternallyEvent -= CloudServices_KeyValueStoreDidChangeExternallyEvent;
            CloudServices.KeyValueStoreDidInitialiseEvent -= CloudServices_KeyValueStoreDidInitialiseEvent;
            Billing.DidFinishRequestForBillingProductsEvent -= Billing_DidFinishRequestForBillingProductsEvent;
        }

        /// <summary>
        /// One initial attempt plus at most two retries. Three failures in a row set the count to
        /// 1, then 2, then reach the equality branch, and the game starts with
        /// cloudServieInitialized still false.
        /// </summary>
        private const int maxRetries = 2;
        /// <summary>
        /// Read by the retry dialog to choose between retrying sign-in and retrying cloud
        /// initialisation.
        /// </summary>
        private bool cloudServieInitialized = false;
        int currentRetryCount = 0;
        private void CloudServices_KeyValueStoreDidInitialiseEvent(bool success)
        {
            // The count only grows while below maxRetries, so it never passes 2 and a failure
            // never reaches the success branch.
            if (!success && currentRetryCount < maxRetries)
            {
                currentRetryCount++;
                AnalyticsEvent.Custom("CloudstorageRetry");
                NPBinding.CloudServices.Initialise();

                ShowSubText("Startup.Retry");
            }
            else if (!success && currentRetryCount == maxRetries)
            {
                AnalyticsEvent.Custom("CanNotInitalizeStorage");
                // Startup continues without cloud storage; PlayerState then comes from the default
                // and the local save.
                StartupGame();
            }
            else
            {
                cloudServieInitialized = true;
                StartupGame();
            }
        }

        private void StartupGame()
        {
            try
            {
                // Any exception reschedules this method by name one second later, repeating until
                // initialisation succeeds.
                PlayerState.Initialize();
            }
            catch (Exception)
            {
                AnalyticsEvent.Custom("Player State Initialize Error");
                this.Invoke("StartupGame", 1);
                return;
            }

            // Sign-in and the first level load happen only in build scene 0; from other scenes,
            // only the state is initialised.
            if (SceneManager.GetActiveScene().buildIndex == 0)
            {
                if (NPBinding.GameServices.IsAvailable())
                {
                    if (NPBinding.GameServices.LocalUser.IsAuthenticated)
                    {
                        LoadInitialLevel();
                    }
                    else
                    {
                        ShowSubText("Startup.LoginGameService");

                        // A failed sign-in offers retry or continue through ShowRetryBox.
                        NPBinding.GameServices.LocalUser.Authenticate((_success, _error) =>
                        {
                            if (_success)
                            {
                                LoadInitialLevel();
                            }
                            else
                            {
                                var retryButtonName = Localization.Localizer.Instance.GetTranslation("Startup.WithoutServicesPopup.Retry");
                                AnalyticsEvent.Custom("GameServiceLoginError");
                                ShowRetryBox(retryButtonName);
                                ShowSubText("Startup.RestartTheApp");
                            }
                        });
                    }
                }
                else
                {
                    var retryButtonName = Localization.Localizer.Instance.GetTranslation("Startup.WithoutServicesPopup.Retry");
                    AnalyticsEvent.Custom("GameServiceNotSupported");
                    ShowSubText("Startup.RestartTheApp");
                    ShowRetryBox(retryButtonName);
                }
            }
        }

        /// <summary>
        /// Retry reinitialises cloud storage if it never came up, otherwise repeats StartupGame;
        /// the other button loads the first level without services. The button is recognised by its
        /// label text.
        /// </summary>
        private void ShowRetryBox(string retry)
        {
            NPBinding.UI.ShowAlertDialogWithMultipleButtons(Localization.Localizer.Instance.GetTranslation("Startup.WithoutServicesPopup.Header"),
                                   Localization.Localizer.Instance.GetTranslation("Startup.WithoutServicesPopup.Text"),
                                   new[] { retry,
                                           Localization.Localizer.Instance.GetTranslation("Startup.WithoutServicesPopup.Continue") },
                                   button =>
                                   {
                                       if (button == retry)
                                       {
                                           if (cloudServieInitialized)
                                           {
                                               AnalyticsEvent.Custom("RetryLogin");
                                               StartupGame();
                                           }
                                           else
                                           {
                                               AnalyticsEvent.Custom("RetryCloudServicesInit");
                                               NPBinding.CloudServices.Initialise();
                                           }
                                       }
                                       else
                                       {
                                           AnalyticsEvent.Custom("StartWithoutServices");
                                           LoadInitialLevel();
                                       }
                                   });
        }

        private void LoadInitialLevel()
        {
            // With 1 coin or fewer, scene 1 is loaded instead of a level. LoadLevel cannot unlock
            // a locked level at that balance and would only show the "WhatToDoNext" prefab.
            if (this.PlayerState.Coins <= 1)
            {
                SceneManager.LoadSceneAsync(1);
            }
            else
            {
                PlayerState.LoadCurrentLevel();
            }
        }
    }
}
