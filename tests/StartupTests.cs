/*
 * Drives startup from scene 0 with the cloud, billing and game-service bindings set to succeed or
 * fail. Each test checks the events logged, the scene that loads and the status lines shown. The
 * constructor listens to the host's text changes and records each text tagged "StartupSubText ",
 * so tests can compare the exact sequence of status lines.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.PlayerInformations;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>G1: start-up from scene 0.</summary>
    public class StartupTests : GameTest
    {
        private readonly List<string> subTexts = new List<string>();

        public StartupTests()
        {
            Host.TextChanged += text => { if (text.CompareTag("StartupSubText ")) subTexts.Add(text.text); };
        }

        [Fact]
        public void WaitsForThePrivacyPanelThenStartsServicesAndLoadsTheFirstUnfinishedLevel()
        {
            Host.LoadScene(0);
            // Until Accept is clicked nothing starts: 30 frames log no event and scene 0 stays
            // active.
            Host.Step(30);
            Assert.Empty(Events);
            Assert.Equal(0, Host.ActiveScene.buildIndex);

            Click("Accept");
            Host.Step(2);

            Assert.Equal(new[] { "Connecting to cloud storage...", "Signing in to the game service..." }, subTexts);
            Assert.Equal("GameStart", Events.First());
            Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
            Assert.Equal("Level1", Host.ActiveScene.name);
            Assert.Equal(18, State.Coins);
            // Accepting stores 1 under "ShowedGDPR" in the player prefs.
            Assert.Equal(1, PlayerPrefs.GetInt("ShowedGDPR"));
        }

        [Fact]
        public void WithOneCoinOrFewerTheMapLoads()
        {
            // With 1 coin, startup loads the map at build index 1 instead of a level.
            CloudState(x => x.Coins = 1);
            StartGame();
            Assert.Equal(1, Host.ActiveScene.buildIndex);
        }

        [Fact]
        public void AFailingCloudStartIsRetriedTwiceThenTheGameGoesOn()
        {
            // Three failing initialisations against two retries: the third failure logs
            // CanNotInitalizeStorage, and startup still goes on to sign-in and Level1.
            NPBinding.CloudServices.FailingInitialisations = 3;
            StartGame();
            Assert.Equal(2, Events.Count(x => x == "CloudstorageRetry"));
            var retry = "Cloud storage did not answer, trying again...";
            Assert.Equal(new[] { "Connecting to cloud storage...", retry, retry, "Signing in to the game service..." }, subTexts);
            Assert.Contains("CanNotInitalizeStorage", Events);
            Assert.Equal("Level1", Host.ActiveScene.name);
        }

        [Fact]
        public void FailingProductRequestsAreRetriedThreeTimesThenTheGameGoesOn()
        {
            NPBinding.Billing.MarkPurchasedForTest(NPBinding.Billing.Products[0]);
            // Five failing requests against three retries: four requests fail, leaving 1, and the
            // purchase never reaches the state, so level 2 stays locked.
            NPBinding.Billing.FailingRequests = 5;
            StartGame();
            Assert.Equal(1, NPBinding.Billing.FailingRequests);
            Assert.False(State.Levels[1].Unlocked);
            Assert.Equal("Level1", Host.ActiveScene.name);
        }

        [Fact]
        public void AFailedLoginShowsTheRetryDialogAndRetryRedoesTheLogin()
        {
            NPBinding.GameServices.AuthenticationSucceeds = false;
            NPBinding.CloudServices.FailingInitialisations = 1;
            StartGame();
            // A failed login keeps scene 0 and offers Retry and Continue.
            Assert.Equal(0, Host.ActiveScene.buildIndex);
            Assert.Contains("GameServiceLoginError", Events);
            Assert.Equal("Could not sign in. Restart the app to try again.", subTexts.Last());
            Assert.Equal(new[] { "Retry", "Continue" }, NPBinding.UI.OpenDialog.Buttons);

            NPBinding.GameServices.AuthenticationSucceeds = true;
            // Retry after the login is fixed signs in again and loads Level1.
            NPBinding.UI.Answer("Retry");
            Host.Step();
            Assert.Contains("RetryLogin", Events);
            Assert.Equal("Level1", Host.ActiveScene.name);
        }

        [Fact]
        public void WithoutGameServicesRetryRedoesTheCloudStartWhenItHadFailedAndContinueStartsWithoutServices()
        {
            NPBinding.GameServices.Available = false;
            NPBinding.CloudServices.FailingInitialisations = 3;
            StartGame();
            Assert.Contains("GameServiceNotSupported", Events);

            // Because the cloud start failed, Retry redoes it and the dialog opens again; Continue
            // then starts without services.
            NPBinding.UI.Answer("Retry");
            Host.Step();
            Assert.Contains("RetryCloudServicesInit", Events);
            Assert.NotNull(NPBinding.UI.OpenDialog);

            NPBinding.UI.Answer("Continue");
            Host.Step();
            Assert.Contains("StartWithoutServices", Events);
            Assert.Equal("Level1", Host.ActiveScene.name);
        }

        [Fact]
        public void StartupIsRetriedASecondLaterWhileThePlayerStateCannotBeSetUp()
        {
            // The coin text cannot be read, so setting up the player state fails and startup stays
            // in scene 0.
            NPBinding.CloudServices.SetString(PlayerState.PlayerStateKey, "<PlayerState><Coins>x</Coins></PlayerState>");
            StartGame();
            Assert.Contains("Player State Initialize Error", Events);
            Assert.Equal(0, Host.ActiveScene.buildIndex);

            CloudState(x => x.Coins = 5);
            // After the cloud is fixed, 55 frames cover the retry a second later, which loads
            // Level1 with 5 coins.
            Host.Step(55);
            Assert.Equal("Level1", Host.ActiveScene.name);
            Assert.Equal(5, State.Coins);
        }
    }
}
