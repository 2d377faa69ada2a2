using System.Collections.Generic;
using System.Reflection;
using Assets;
using Assets.PlayerInformations;
using GameLibrary.Localization;
using Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityExtension.Localization;
using UnityExtension.Persistence;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>G10 to G12: localization, music and sound settings, and the small views.</summary>
    public class ViewTests : GameTest
    {
        /// <summary>
        /// Sets the private translationKey, text and parameter fields by reflection because the
        /// component exposes no setters. The parameters are copied into a new list, so later
        /// changes to the array do not reach the component.
        /// </summary>
        private static Text TranslatedText(string key, params string[] parameters)
        {
            var text = Add<Text>("Translated");
            var translated = text.gameObject.AddComponent<SetTranslatedText>();
            foreach (var field in new Dictionary<string, object> { { "translationKey", key }, { "text", text }, { "parameter", new List<string>(parameters) } })
                typeof(SetTranslatedText).GetField(field.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(translated, field.Value);
            return text;
        }

        [Fact]
        public void TextsComeFromTheShippedTranslationsAndFollowTheLanguage()
        {
            // With no Player instance yet, three steps leave the text empty. Once Player.Instance
            // is read, one more step fills in "Level 4" from the key and its parameter "4".
            var text = TranslatedText("Level.Name", "4");
            Host.Step(3);
            Assert.Equal("", text.text);

            Assert.NotNull(Player.Instance);
            Host.Step();
            Assert.Equal("Level 4", text.text);
            // The lowercase key still resolves, so this lookup does not depend on the key's case.
            Assert.Equal("Level 3", Localizer.Instance.GetTranslation("level.name", 3));
            // A missing key throws instead of returning a fallback, and the message names both the
            // key and the active language code "en".
            var error = Assert.Throws<MissingTranslationException>(() => Localizer.Instance.GetTranslation("Nothing.Here"));
            Assert.Contains("Nothing.Here", error.Message);
            Assert.Contains("en", error.Message);

            var german = new TranslationManager { LanguageCode = "de" };
            german.Translations.Add(new Translation { Key = "Level.Name", Tranlsation = "Stufe {0}" });
            // Saves a German translation file under the Translation_de.trn name, so the switch to
            // "de" below can load it.
            GameSaveManager.Save(german, "Translation_de.trn");
            string changed = null;
            Localizer.Instance.LanguageChanged += x => changed = x;
            // Changing the code raises LanguageChanged with "de" and rewrites the existing text
            // straight away, with no host step in between.
            Localizer.Instance.LanguageCode = "de";
            Assert.Equal("de", changed);
            Assert.Equal("Stufe 4", text.text);
        }

        [Fact]
        public void TheMusicAndEffectsButtonsSwitchTheirSoundAndShowIt()
        {
            StartGame();
            Host.LoadScene(1);
            var music = Player.Instance.GetComponent<AudioSource>();
            // The test relies on the music button coming first from FindObjectsOfType and the
            // effects button second.
            var musicButton = Object.FindObjectsOfType<MuteGame>()[0];
            var effects = Object.FindObjectsOfType<MuteGame>()[1];
            Assert.True(music.isPlaying);

            Click("Music");
            Assert.False(music.isPlaying);
            Assert.False(GameMusic.Instance.MusicPlaying);
            // Muting stores -80 as the music volume and turning music back on stores -15. The
            // button switches between its Off and On sprite and colour each time.
            Assert.Equal(-80, PlayerPrefs.GetFloat("MusicVolume"));
            Assert.Equal(musicButton.OffSprite, musicButton.GetComponent<Image>().sprite);
            Assert.Equal(musicButton.OffColor, musicButton.GetComponent<Image>().color);
            Click("Music");
            Assert.True(music.isPlaying);
            Assert.Equal(-15, PlayerPrefs.GetFloat("MusicVolume"));
            Assert.Equal(musicButton.OnSprite, musicButton.GetComponent<Image>().sprite);

            float volume;
            Click("Effects");
            // Effects are checked on the mixer's EffectVolume parameter, -80 when muted and -6
            // when on, and the -6 is also saved to PlayerPrefs.
            effects.AudioMixer.GetFloat("EffectVolume", out volume);
            Assert.Equal(-80, volume);
            Assert.Equal(effects.OffSprite, effects.GetComponent<Image>().sprite);
            Click("Effects");
            effects.AudioMixer.GetFloat("EffectVolume", out volume);
            Assert.Equal(-6, volume);
            Assert.Equal(-6, PlayerPrefs.GetFloat("EffectVolume"));
        }

        [Fact]
        public void ASongPausesTheMusicOnlyWhileMusicIsOnAndALevelResumesIt()
        {
            StartGame();
            var music = Player.Instance.GetComponent<AudioSource>();
            var song = Add<AudioSource>("Song");
            song.clip = new AudioClip("Song", 10);
            // The object stays inactive until SongSource is assigned, so PlaySong does not run its
            // enable logic with an empty source.
            song.gameObject.SetActive(false);
            song.gameObject.AddComponent<PlaySong>().SongSource = song;
            song.gameObject.SetActive(true);
            Assert.False(music.isPlaying);
            Assert.True(song.isPlaying);

            // Loading a level and stepping once restarts the game music that the song had paused.
            State.LoadLevel(1);
            Host.Step();
            Assert.True(music.isPlaying);

            GameMusic.Instance.Stop();
            // With the music stopped, a copy of the song object does not start playing, so songs
            // play only while music is on.
            var second = Object.Instantiate(song.gameObject).GetComponent<AudioSource>();
            Assert.False(second.isPlaying);
        }

        [Fact]
        public void PopupsShowTheirTextAndOkLabelAndOkClosesThem()
        {
            MessageBox.ShowMessage("Hello", "Fine");
            var popup = Object.FindObjectOfType<PopupViewModel>();
            Assert.Equal("Hello", popup.Message.text);
            Assert.Equal("Fine", popup.OkButton.GetComponent<Text>().text);
            Click("OK");
            // The Unity boolean conversion is false once the popup object has been destroyed by
            // OK.
            Assert.False(popup);

            MessageBox.ShowMessage(false, "Quiet");
            Assert.False(Object.FindObjectOfType<PopupViewModel>().OkButton.gameObject.activeSelf);
        }

        [Fact]
        public void TheNextItemSliderRisesTowardTheNextUnlockOrTheViewHides()
        {
            StartGame();
            State.CurrentLevel = State.Levels[3];
            var images = new[] { new GameObject("Hat"), new GameObject("Boots") };
            foreach (var image in images) image.SetActive(false);
            var view = Add<Slider>("Next Item");
            view.gameObject.SetActive(false);
            var next = view.gameObject.AddComponent<NextItemViewModel>();
            next.Slider = view;
            next.NextItems = new List<NextItem> { new NextItem { LevelIndex = 2, Image = images[0] }, new NextItem { LevelIndex = 6, Image = images[1] } };
            view.gameObject.SetActive(true);
            // At level index 3 the next unlock is Boots at level 6, so its image is switched on
            // when the view is enabled.
            Assert.True(images[1].activeSelf);
            Host.Step(50);
            // The slider value climbs over frames. It is partway after 50 steps and settles at 0.5
            // after 60 more.
            Assert.InRange(view.value, 0.2f, 0.45f);
            Host.Step(60);
            Assert.Equal(0.5f, view.value, 3);

            // Level index 7 is past the last unlock at 6, so the copied view deactivates itself.
            State.CurrentLevel = State.Levels[7];
            var late = Object.Instantiate(view.gameObject);
            Assert.False(late.activeSelf);
        }

        [Fact]
        public void ResetLevelShownFiresOncePerSavedStateAndResetLevelResetsTheGenerator()
        {
            StartGame();
            var shown = 0;
            for (var i = 0; i < 2; i++)
            {
                // Two components are created in turn, but the listener runs only once, because the
                // first one records ResetLevelShown in the saved state.
                var reset = Add<ResetLevelShown>();
                reset.OnHasNotSeenResetLevelStart.AddListener(() => shown++);
                Host.Step();
            }
            Assert.Equal(1, shown);
            Assert.True(State.ResetLevelShown);

            Add<ResetLevel>().Reset();
            Assert.Empty(LevelGenerator.ObjectPairInfos);
        }
    }
}
