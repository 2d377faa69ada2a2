// The stand-in's host side, used by the example and the tests, never by the project: what Unity's
// editor and player would do - register scenes and prefabs, set the screen and input, click, step frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityStandIn
{
    public static class Host
    {
        /// <summary>The builder composes the scene's objects; they wake once it returns.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            Engine.scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>A prefab Resources.Load finds under the path; it is built once and never wakes.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            Engine.prefabBuilders[path] = build;
            Engine.prefabs.Remove(path);
        }

        /// <summary>A prefab template held by a scene's field: built now, never wakes.</summary>
        public static GameObject Prefab(Func<GameObject> build) { return Engine.BuildTemplate(build); }

        /// <summary>Loads the scene at once, as the player does at start.</summary>
        public static void LoadScene(int buildIndex)
        {
            SceneManager.LoadScene(buildIndex);
            Engine.Step();
        }

        /// <summary>Raised whenever a UI Text is given a text.</summary>
        public static event Action<Text> TextChanged;

        internal static void OnTextChanged(Text text) { if (TextChanged != null) TextChanged(text); }

        public static Scene ActiveScene { get { return Engine.activeScene; } }
        public static bool QuitRequested { get { return Engine.quitRequested; } }
        public static List<Exception> Exceptions { get { return Engine.exceptions; } }

        public static void SetScreen(int width, int height)
        {
            Screen.screenWidth = width;
            Screen.screenHeight = height;
        }

        public static void SetPointer(Vector3 position) { Input.pointer = position; }
        public static void SetTouchCount(int count) { Input.touches = count; }
        public static void SetMouseButton(bool down) { Set("mouse0", down); }
        public static void SetKey(KeyCode key, bool down) { Set("key:" + key, down); }
        public static void SetButton(string buttonName, bool down) { Set("button:" + buttonName, down); }

        private static void Set(string input, bool down)
        {
            if (down) Input.next.Add(input);
            else Input.next.Remove(input);
        }

        /// <summary>Runs the button's onClick, as a click on an active, interactable button does.</summary>
        public static bool Click(Button button)
        {
            if (!button || !button.isActiveAndEnabled || !button.interactable) return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>Runs frames until the count is reached or the game quits.</summary>
        public static void Step(int frames = 1)
        {
            for (var i = 0; i < frames && !Engine.quitRequested; i++) Engine.Step();
        }

        /// <summary>Starts afresh: no objects, time 0, no input, PlayerPrefs read again, services as new, no text listeners.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            AnalyticsEvent.Events.Clear();
            NPBinding.HostReset();
            TextChanged = null;
            SetScreen(1080, 1920);
        }
    }
}
