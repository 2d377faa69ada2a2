// Stand-in for UnityEngine's static services: Time, Input, Screen, Application, PlayerPrefs,
// Resources, Debug, Cursor, QualitySettings and ScreenCapture. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        /// <summary>
        /// A fixed 0.02 seconds per frame times timeScale, where Unity's deltaTime is the measured
        /// length of the last frame; at timeScale 0.5 this gives 0.01 on every frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f * Engine.timeScale; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
        public static int frameCount { get { return Engine.frameCount; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
    }

    public static class Input
    {
        internal static readonly HashSet<string> next = new HashSet<string>();
        private static HashSet<string> now = new HashSet<string>();
        private static HashSet<string> before = new HashSet<string>();
        internal static Vector3 pointer;
        internal static int touches;

        internal static void NextFrame()
        {
            before = now;
            now = new HashSet<string>(next);
        }

        internal static void Reset()
        {
            next.Clear();
            now.Clear();
            before.Clear();
            pointer = Vector3.zero;
            touches = 0;
        }

        public static Vector3 mousePosition { get { return pointer; } }
        public static int touchCount { get { return touches; } }

        public static bool GetMouseButton(int button) { return now.Contains("mouse" + button); }
        public static bool GetMouseButtonDown(int button) { return now.Contains("mouse" + button) && !before.Contains("mouse" + button); }
        public static bool GetMouseButtonUp(int button) { return !now.Contains("mouse" + button) && before.Contains("mouse" + button); }
        public static bool GetButton(string buttonName) { return now.Contains("button:" + buttonName); }
        public static bool GetButtonDown(string buttonName) { return now.Contains("button:" + buttonName) && !before.Contains("button:" + buttonName); }
        public static bool GetButtonUp(string buttonName) { return !now.Contains("button:" + buttonName) && before.Contains("button:" + buttonName); }
        public static bool GetKey(KeyCode key) { return now.Contains("key:" + key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains("key:" + key) && !before.Contains("key:" + key); }
        public static bool GetKeyUp(KeyCode key) { return !now.Contains("key:" + key) && before.Contains("key:" + key); }
    }

    public static class Screen
    {
        internal static int screenWidth = 1080;
        internal static int screenHeight = 1920;

        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>PERSISTENT_DATA_PATH, else a folder of the user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PairsGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// These answers are fixed here, whereas in Unity isPlaying is false in the editor outside
        /// play mode and isEditor is true whenever the code runs in the editor.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static int loadedLevel { get { return Engine.activeScene.buildIndex; } }

        /// <summary>
        /// Only raises a flag on Engine; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    /// <summary>Keys and values kept in memory; Save writes them to a file read at the next start.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath).Where(x => x.Contains('\t')))
                            values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.ContainsKey(key) ? (int)float.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue) { return Values.ContainsKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save() { File.WriteAllLines(FilePath, Values.Select(x => x.Key + "\t" + x.Value)); }
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered under the path, else a text file under Resources beside the binaries.</summary>
        public static Object Load(string path)
        {
            var prefab = Engine.Template(path);
            if (prefab != null) return prefab;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank placeholder PNG of the screen's size: Unity writes PNG data.</summary>
        public static void CaptureScreenshot(string filename)
        {
            var pixels = new MemoryStream();
            // Every row is a zero filter byte followed by zero RGB bytes, so the image is black
            // whatever was drawn, while Unity captures the rendered frame; a width of 1080 gives 1
            // + 1080 * 3 = 3241 bytes a row.
            using (var zlib = new System.IO.Compression.ZLibStream(pixels, System.IO.Compression.CompressionLevel.Optimal, true))
                zlib.Write(new byte[(Screen.width * 3 + 1) * Screen.height]);
            var header = BigEndian(Screen.width).Concat(BigEndian(Screen.height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray();
            // The file is written at once, while Unity writes it only after the current frame has
            // rendered.
            using (var file = File.Create(filename))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                Chunk(file, "IHDR", header);
                Chunk(file, "IDAT", pixels.ToArray());
                Chunk(file, "IEND", new byte[0]);
            }
        }

        private static void Chunk(Stream file, string type, byte[] data)
        {
            var body = type.Select(x => (byte)x).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            file.Write(BigEndian(data.Length));
            file.Write(body);
            file.Write(BigEndian((int)~crc));
        }

        private static byte[] BigEndian(int value) { return Enumerable.Reverse(BitConverter.GetBytes(value)).ToArray(); }
    }
}
