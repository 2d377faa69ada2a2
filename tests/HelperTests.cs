/*
 * Covers the library helpers the game builds on: pooled and shared audio sources, file saves, an
 * observable list, small maths and reflection helpers, colour and renderer helpers, screenshots,
 * and a timeline track that changes camera targets. The audio tests play three short clips and
 * read the engine's AudioSource frame by frame. The save and screenshot tests write into the
 * per-test folder that GameTest points persistentDataPath at.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.UnityExtension.GameObjectExtension;
using Assets.UnityExtension.Color;
using Com.LuisPedroFonseca.ProCamera2D;
using GameLibrary;
using GameLibrary.Binding;
using GameLibrary.Persistence;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityExtension.AnimatorExtension;
using UnityExtension.Audio;
using UnityExtension.GeneralEnums;
using UnityExtension.Persistence;
using UnityStandIn;
using Xunit;

namespace Tests
{
    /// <summary>L12 to L16: audio, save files, collections and maths, visual helpers, timeline camera targets.</summary>
    public class HelperTests : GameTest
    {
        /// <summary>
        /// Three clips of 0.1 seconds each, so a playlist's progress over a given number of frames
        /// is predictable.
        /// </summary>
        private static readonly AudioClip[] Clips = { new AudioClip("A", 0.1f), new AudioClip("B", 0.1f), new AudioClip("C", 0.1f) };

        /// <summary>
        /// Starts a fresh player in the given mode and steps the frames, returning the clip names
        /// in the order they started playing.
        /// </summary>
        private static List<string> Play(AudioPlayMode mode, int frames)
        {
            var source = Add<AudioSourceExtended>("Player");
            source.AudioClips = Clips;
            source.AudioPlayMode = mode;
            source.Play();
            var played = new List<string>();
            for (var i = 0; i < frames; i++)
            {
                var audio = source.GetComponent<AudioSource>();
                // A name is added only while the source plays and only if it differs from the last
                // recorded one, so a clip repeated back to back shows once.
                if (audio.isPlaying && (played.Count == 0 || played.Last() != audio.clip.name)) played.Add(audio.clip.name);
                Host.Step();
            }
            return played;
        }

        [Fact]
        public void AudioSourcesPlayTheirClipsInTheirModeAtTheirTypesVolume()
        {
            var manager = Add<AudioManager>("Audio");
            // The manager's effect volume of 0.5 scales every Effect-type source below.
            manager.AudioListener = manager.gameObject;
            manager.EffectVolume = 0.5f;
            // PlayOnce stops after the first clip, PlayContinous plays the list once through, and
            // ReapeatAll starts over, reaching B on the second round within 26 frames.
            Assert.Equal(new[] { "A" }, Play(AudioPlayMode.PlayOnce, 20));
            Assert.Equal(new[] { "A", "B", "C" }, Play(AudioPlayMode.PlayContinous, 40));
            Assert.Equal(new[] { "A", "B", "C", "A", "B" }, Play(AudioPlayMode.ReapeatAll, 26));
            // Shuffle must play each clip exactly once, in any order; RepeatAndShuffleAll keeps
            // going past three starts.
            var shuffled = Play(AudioPlayMode.Shuffle, 60);
            Assert.Equal(new[] { "A", "B", "C" }, shuffled.OrderBy(x => x));
            Assert.True(Play(AudioPlayMode.RepeatAndShuffleAll, 60).Count > 3);
            foreach (var mode in new[] { AudioPlayMode.Shuffle, AudioPlayMode.RepeatAndShuffleAll })
                Assert.True(Enumerable.Range(0, 10).Select(seed => { UnityEngine.Random.InitState(seed); return Play(mode, 1)[0]; }).Distinct().Count() > 1);

            var effect = Add<AudioSourceExtended>("Effect");
            effect.AudioClips = Clips;
            effect.AudioType = AudioTypeDefinition.Effect;
            // The volume is the manager's effect volume times the modifier: 0.5 × 0.5 = 0.25.
            effect.VolumeModifikator = 0.5f;
            effect.AudioPlayMode = AudioPlayMode.RepeatCurrent;
            effect.Play();
            Host.Step(20);
            Assert.True(effect.IsPlaying);
            Assert.Equal(0.25f, effect.GetComponent<AudioSource>().volume);
            effect.Stop();
            Host.Step();
            Assert.False(effect.GetComponent<AudioSource>().isPlaying);

            var connector = Add<AudioConnector>("Connector");
            connector.AudioClips = Clips;
            connector.AudioConnectorMode = AudioConnectorMode.PooledAudioSource;
            // In pooled mode the connector plays through a source on the manager. After the first
            // clip ends, the second call reuses that source. The third, made while the second
            // still plays, adds another.
            connector.PlaySound(false);
            Host.Step(10);
            connector.PlaySound(false);
            Assert.Single(manager.GetComponents<AudioSourceExtended>());
            connector.PlaySound(false);
            Assert.Equal(2, manager.GetComponents<AudioSourceExtended>().Length);
            Host.Step(10);
            // Two more pooled plays leave three sources, the newest holding clip B.
            for (var i = 0; i < 2; i++, Host.Step(10)) manager.PlayPooledSource(AudioTypeDefinition.Effect, AudioPlayMode.PlayContinous, Clips[1]);
            Assert.Equal(3, manager.GetComponents<AudioSourceExtended>().Length);
            Assert.Equal("B", manager.GetComponents<AudioSource>().Last().clip.name);
            // In shared mode the connector finds the manager's source with the matching Identifier
            // and plays and stops it directly.
            connector.AudioConnectorMode = AudioConnectorMode.SharedAudioSource;
            effect.Identifier = "Shared";
            manager.SharedAudioSources = new[] { effect };
            connector.SharedAudioSourceIdentifier = "Shared";
            connector.PlaySound(false);
            Assert.True(effect.IsPlaying);
            connector.StopSound();
            Assert.False(effect.IsPlaying);
        }

        /// <summary>
        /// XmlInclude lets an XML serializer write and read a LongNote where a Note is declared;
        /// the save test checks that the derived type comes back.
        /// </summary>
        [System.Xml.Serialization.XmlInclude(typeof(LongNote))]
        public class Note
        {
            public string Text { get; set; }
        }

        public class LongNote : Note { }

        [Fact]
        public void SaveFilesAreKeptPerTypeAndNameAndADefaultIsMadeWhenMissing()
        {
            // Loading a missing save returns a default Note and writes it, so the file then exists
            // in a folder named after the type.
            Assert.False(GameSaveManager.DoesFileExist<Note>("first"));
            Assert.Null(GameSaveManager.Load<Note>("first").Text);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Note", "first")));

            GameSaveManager.Save(new Note { Text = "kept" }, "second", "folder");
            Assert.Equal("kept", GameSaveManager.Load<Note>("second", "folder").Text);
            // LoadFiles lists the type's own folder only. The save in the sub-folder is not
            // listed, and third is saved only afterwards.
            Assert.Equal(new[] { "first" }, GameSaveManager.LoadFiles<Note>().Select(Path.GetFileName));
            GameSaveManager.Save<Note>(new LongNote { Text = "derived" }, "third");
            Assert.IsType<LongNote>(GameSaveManager.Load<Note>("third"));
            Assert.Empty(GameSaveManager.LoadFiles("Nothing"));
            // Delete reports true for an existing file and false once it is gone.
            Assert.True(GameSaveManager.Delete<Note>("first"));
            Assert.False(GameSaveManager.Delete<Note>("first"));
            Assert.Equal("x", ClassSerializer.Deserialize<Note>(ClassSerializer.Serialize(new Note { Text = "x" })).Text);
        }

        [Fact]
        public void ListsRaiseTheirEventsAndTheMathsAndReflectionHelpersAnswer()
        {
            var list = new ThreadSafeObservableList<int> { 1, 2, 3 };
            var events = new List<string>();
            // The change handlers are set on the inner ObservableList, read from the wrapper's
            // private field.
            var inner = (ObservableList<int>)typeof(ThreadSafeObservableList<int>).GetField("internalList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(list);
            inner.ItemAdded = x => events.Add("+" + x);
            inner.ItemRemoved = x => events.Add("-" + x);
            list.Insert(0, 9);
            list.RemoveAt(1);
            Assert.False(list.Remove(7));
            list.Clear();
            // Insert raises +9, and RemoveAt(1) removes the 1. Remove(7) returns false yet still
            // raises -7. Clear raises removals from the last item back, so the list 9, 2, 3 yields
            // -3, -2, -9.
            Assert.Equal(new[] { "+9", "-1", "-7", "-3", "-2", "-9" }, events);
            list.Add(1);
            // Adding while enumerating is expected neither to throw nor to run on: one item is
            // seen, so the list ends as 1, 1.
            foreach (var item in list) list.Add(item);
            Assert.Equal(new[] { 1, 1 }, list);

            // GetRatio(50, 200) gives 50 divided by 200. GetRandom gives the default 0 for an
            // empty list and the only item for a list of one.
            Assert.Equal(0.25f, MathLibrary.GetRatio(50, 200));
            Assert.Equal(0, new List<int>().GetRandom());
            Assert.Equal(5, new List<int> { 5 }.GetRandom());
            var note = new Note();
            // Property lookup ignores case; Note has no field named text.
            Assert.Equal("Text", ReflectionExtensions.GetProperty(note, "text").Name);
            Assert.Null(ReflectionExtensions.GetField(note, "text"));
            Assert.Equal("Text", note.GetPropertyOrField("TEXT").Name);
        }

        [Fact]
        public void VisualHelpersChangeColoursRenderersAndValues()
        {
            // A negative factor scales each colour channel down, 0.8 × 0.75 = 0.6, and leaves
            // alpha alone. A positive one moves towards 1, 0.6 + 0.4 × 0.5 = 0.8. A factor of 1.5
            // throws.
            var color = ColorFunctions.ChangeColorBrightness(new Color(0.8f, 0.6f, 0.4f, 0.5f), -0.25f);
            Assert.Equal(0.6f, color.r, 3);
            Assert.Equal(0.5f, color.a);
            Assert.Equal(0.8f, ColorFunctions.ChangeColorBrightness(new Color(0.6f, 0, 0), 0.5f).r, 3);
            Assert.Throws<ArgumentException>(() => ColorFunctions.ChangeColorBrightness(Color.white, 1.5f));

            var parent = new GameObject("Parent", typeof(RectTransform), typeof(SpriteRenderer), typeof(Animator));
            var child = new GameObject("Child", typeof(MeshRenderer));
            child.SetParent(parent);
            // Hide and Show act on the renderers of the object and its children.
            parent.Hide();
            Assert.False(child.GetComponent<MeshRenderer>().enabled);
            parent.Show();
            Assert.True(parent.GetComponent<SpriteRenderer>().enabled);
            Assert.Same(parent.transform, parent.RectTransform());
            Assert.NotNull(parent.Animator());
            // The components below are added to an inactive object, so their start-up work runs
            // only once it is activated again.
            parent.SetActive(false);
            // HideOrShowObject with OnStart hides the child on the first frame after activation,
            // not at once.
            var hide = parent.AddComponent<HideOrShowObject>();
            hide.ActionTiming = ActionTiming.OnStart;
            var fade = parent.AddComponent<FadeSprites>();
            fade.Sprites = new[] { parent.GetComponent<SpriteRenderer>() };
            fade.Opacity = 0.5f;
            var finished = 0;
            var animation = parent.AddComponent<AnimationFinished>();
            animation.AnimationEnded.AddListener(() => finished++);
            var sprite = parent.AddComponent<RectTransformSprite>();
            parent.GetComponent<SpriteRenderer>().sprite = new Sprite("Tile", new Vector2(40, 30));
            parent.SetActive(true);
            Assert.True(child.GetComponent<MeshRenderer>().enabled);
            Host.Step();
            Assert.False(child.GetComponent<MeshRenderer>().enabled);
            Assert.Equal(0.5f, parent.GetComponent<SpriteRenderer>().color.a);
            // RectTransformSprite scales the 40 by 30 sprite to the rect's 100 by 100 size: 100/40
            // = 2.5 and 100/30.
            Assert.Equal(new Vector3(2.5f, 100f / 30, 1), parent.transform.localScale);
            // Reaching EndValue fires AnimationEnded once and rewinds CurrentValue to StartValue.
            animation.CurrentValue = animation.EndValue;
            Host.Step();
            Assert.Equal(1, finished);
            Assert.Equal(animation.StartValue, animation.CurrentValue);
            var find = parent.AddComponent<FindAllComponents>();
            find.ExampleObject = sprite;
            find.Search = true;
            Host.Step();
            // Only the single RectTransformSprite matches the example object's type.
            Assert.Equal(new UnityEngine.Object[] { sprite }, find.FoundObjects);
            // DestroyEverywhere removes the children too.
            parent.DestroyEverywhere();
            Host.Step();
            Assert.False(child);
        }

        [Fact]
        public void ScreenshotsAreNumberedFromTwo()
        {
            // A 4 by 2 screen keeps the captured images small.
            Host.SetScreen(4, 2);
            var recorder = Add<ScreenshotRecorder>("Recorder");
            recorder.ScreenshotName = Path.Combine(Application.persistentDataPath, "shot");
            // Screenshot numbering starts at 2, not 1.
            recorder.CaptureScreenshot();
            recorder.CaptureScreenshot();
            Assert.Equal(new[] { "shot2.png", "shot3.png" }, Directory.GetFiles(Application.persistentDataPath, "shot*").Select(Path.GetFileName).OrderBy(x => x));
            // Bytes 1 to 3 of every PNG file spell "PNG", as the format's signature requires.
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(recorder.ScreenshotName + "2.png"), 1, 3));
        }

        [Fact]
        public void TheCameraTrackAddsAndRemovesTargetsAsThePlayheadPassesItsClips()
        {
            var camera = Add<ProCamera2D>("Camera");
            var target = new GameObject("Target").transform;
            target.position = new Vector3(3, 4);
            var track = new PC2DAddOrRemoveCameraTargetTrack();
            foreach (var step in new[] { PC2DAddOrRemoveCameraTarget.Add, PC2DAddOrRemoveCameraTarget.Remove })
            {
                var clip = new PC2DAddOrRemoveCameraTargetClip { cameraTarget = new ExposedReference<Transform> { defaultValue = target } };
                clip.template.action = step;
                // The Add clip starts at 0.1 seconds and the Remove clip at 0.3.
                track.CreateClip(clip, step == PC2DAddOrRemoveCameraTarget.Add ? 0.1 : 0.3);
            }
            var timeline = new TimelineAsset();
            timeline.tracks.Add(track);
            var director = Add<PlayableDirector>("Director");
            director.playableAsset = timeline;
            director.Play();
            Assert.Equal(new[] { "Add Camera Target", "Remove Camera Target" }, track.GetClips().Select(x => x.displayName));
            // After four frames no target has been added. Two frames later the target is on the
            // camera and the camera sits on it. Ten frames after that, the Remove clip has taken
            // it off.
            Host.Step(4);
            Assert.Empty(camera.CameraTargets);
            Host.Step(2);
            Assert.Same(target, camera.CameraTargets.Single().TargetTransform);
            Assert.Equal(new Vector3(3, 4), camera.transform.position);
            Host.Step(10);
            Assert.Empty(camera.CameraTargets);
        }
    }
}
