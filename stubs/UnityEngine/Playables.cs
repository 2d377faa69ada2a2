// Stand-in for UnityEngine.Playables and UnityEngine.Timeline: what the project's timeline track,
// clip and mixer use, and a PlayableDirector that plays a timeline's tracks frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Timeline;

namespace UnityEngine
{
    /// <summary>
    /// Imitates just enough of the Playables and Timeline APIs for a PlayableDirector to build one
    /// mixer per track from its clips and drive the mixers each frame through Engine.tweens.
    /// </summary>
    public interface IExposedPropertyTable { }

    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public T defaultValue;

        /// <summary>
        /// The resolver is ignored and defaultValue returned; Unity first looks the reference up in
        /// the table by its exposed name.
        /// </summary>
        public T Resolve(IExposedPropertyTable resolver) { return defaultValue; }
    }
}

namespace UnityEngine.Playables
{
    public class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    public struct FrameData
    {
        public float deltaTime { get; internal set; }
    }

    internal class PlayableNode
    {
        public PlayableBehaviour behaviour;
        public PlayableGraph graph;
        public List<PlayableNode> inputs = new List<PlayableNode>();
        public double time;
    }

    public struct Playable
    {
        internal PlayableNode node;

        public int GetInputCount() { return node.inputs.Count; }
        public Playable GetInput(int inputPort) { return new Playable { node = node.inputs[inputPort] }; }
        public PlayableGraph GetGraph() { return node.graph; }
        public double GetTime() { return node.time; }
    }

    public class PlayableGraph : IExposedPropertyTable
    {
        internal PlayableNode root;

        /// <summary>
        /// The index is ignored; the graph has one root.
        /// </summary>
        public Playable GetRootPlayable(int index) { return new Playable { node = root }; }
        public IExposedPropertyTable GetResolver() { return this; }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        internal PlayableNode node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) { return Create(graph, new T(), inputCount); }

        /// <summary>The behaviour is a copy of the template.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            var copy = (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(template, null);
            return new ScriptPlayable<T> { node = new PlayableNode { behaviour = copy, graph = graph } };
        }

        public T GetBehaviour() { return (T)node.behaviour; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable { node = playable.node }; }
        public static explicit operator ScriptPlayable<T>(Playable playable) { return new ScriptPlayable<T> { node = playable.node }; }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    /// <summary>Builds each track's mixer with its clips' playables as inputs, starts the graph, then each frame advances the root time and processes the mixers.</summary>
    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        private PlayableGraph graph;
        private List<PlayableNode> mixers;

        public double time { get { return graph == null ? 0 : graph.root.time; } }

        public void Play()
        {
            graph = new PlayableGraph();
            graph.root = new PlayableNode { graph = graph };
            mixers = new List<PlayableNode>();
            foreach (var track in ((TimelineAsset)playableAsset).tracks)
            {
                var clips = track.GetClips().ToList();
                var mixer = track.CreateTrackMixer(graph, gameObject, clips.Count).node;
                foreach (var clip in clips) mixer.inputs.Add(((PlayableAsset)clip.asset).CreatePlayable(graph, gameObject).node);
                graph.root.inputs.Add(mixer);
                mixers.Add(mixer);
            }
            foreach (var node in mixers.SelectMany(x => x.inputs).Concat(mixers).Where(x => x.behaviour != null))
                node.behaviour.OnGraphStart(new Playable { node = node });
            Engine.tweens.Add(() =>
            {
                if (!this) return false;
                graph.root.time += Time.deltaTime;
                foreach (var mixer in mixers.Where(x => x.behaviour != null))
                    mixer.behaviour.ProcessFrame(new Playable { node = mixer }, new FrameData { deltaTime = Time.deltaTime }, null);
                return true;
            });
        }
    }
}

namespace UnityEngine
{
    public class ScriptableObject : Object { }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [Flags]
    public enum ClipCaps { None = 0, Looping = 1, Extrapolation = 2, ClipIn = 4, SpeedMultiplier = 8, Blending = 16, All = 31 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    public class TimelineClip
    {
        public double start;
        public double duration = 1;
        public string displayName;
        public Object asset;
    }

    public class TrackAsset : PlayableAsset
    {
        private readonly List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() { return clips; }

        /// <summary>Host side: places a clip of the asset on this track.</summary>
        public TimelineClip CreateClip(PlayableAsset clipAsset, double start)
        {
            var clip = new TimelineClip { asset = clipAsset, start = start, displayName = clipAsset.GetType().Name };
            clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) { return new Playable { node = new PlayableNode { graph = graph } }; }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) { return CreateTrackMixer(graph, owner, 0); }
    }

    public class TimelineAsset : PlayableAsset
    {
        public readonly List<TrackAsset> tracks = new List<TrackAsset>();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) { return new Playable { node = new PlayableNode { graph = graph } }; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }
}
