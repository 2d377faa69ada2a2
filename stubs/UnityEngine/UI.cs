// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.Events: the UI components
// keep their values and a Button's onClick runs when the host clicks it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        private string shown = "";

        public string text
        {
            get { return shown; }
            set
            {
                shown = value;
                UnityStandIn.Host.OnTextChanged(this);
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public void Select()
        {
            var system = EventSystem.current;
            if (system != null) system.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1;
        private float sliderValue;

        /// <summary>
        /// Clamping happens only when value is set, so changing minValue or maxValue later can
        /// leave the stored value outside the new range, where Unity's Slider clamps it again.
        /// </summary>
        public float value { get { return sliderValue; } set { sliderValue = Mathf.Clamp(value, minValue, maxValue); } }
    }
}

namespace UnityEngine.Experimental.UIElements
{
    public class VisualElement { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine.Audio
{
    /// <summary>Named float parameters; a parameter exists once the host or a caller has set it.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        /// <summary>
        /// Gives false until that name has been set, and SetFloat above accepts any name and
        /// returns true, whereas Unity's mixer answers only for exposed parameters and returns
        /// false for the rest.
        /// </summary>
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.activeScene; }

        /// <summary>Loaded at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            // The load is already queued by LoadScene, so setting allowSceneActivation to false on
            // the returned operation does not hold the scene back as it would in Unity.
            return new AsyncOperation();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.Analytics
{
    using System.Linq;

    public enum AnalyticsResult { Ok }

    /// <summary>Each call is recorded as (name, value) in Events and logged.</summary>
    public static class AnalyticsEvent
    {
        public static readonly List<KeyValuePair<string, object>> Events = new List<KeyValuePair<string, object>>();

        private static AnalyticsResult Record(string name, object value)
        {
            Events.Add(new KeyValuePair<string, object>(name, value));
            Debug.Log("Analytics: " + name + (value == null ? "" : " " + value));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult GameStart() { return Record("GameStart", null); }
        public static AnalyticsResult GameOver() { return Record("GameOver", null); }
        public static AnalyticsResult LevelStart(int levelIndex) { return Record("LevelStart", levelIndex); }
        public static AnalyticsResult LevelComplete(int levelIndex) { return Record("LevelComplete", levelIndex); }
        public static AnalyticsResult AchievementUnlocked(string achievementId) { return Record("AchievementUnlocked", achievementId); }
        public static AnalyticsResult ScreenVisit(string screenName) { return Record("ScreenVisit", screenName); }

        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null)
        {
            return Record(eventName, eventData == null ? null : string.Join(", ", eventData.Select(x => x.Key + "=" + x.Value)));
        }
    }
}
