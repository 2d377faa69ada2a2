// Plays Unity's part: loads scene 0, runs frames and turns typed commands into pointer, key and
// click input, printing what the game shows. See the README for the commands.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Assets.PlayerInformations;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Name of the last scene Report printed; it is null at first, so the first Report always
        /// prints the starting scene.
        /// </summary>
        private static string scene;
        /// <summary>
        /// The dialog seen by the previous Report, compared by reference, so each newly opened
        /// dialog prints once.
        /// </summary>
        private static object dialog;

        public static void Main()
        {
            Scenes.Register();
            // Echoes the startup sub-text whenever a Text tagged "StartupSubText " changes to
            // something non-empty; the trailing space is part of the tag Scenes gives that label.
            Host.TextChanged += text =>
            {
                if (text.CompareTag("StartupSubText ") && !string.IsNullOrEmpty(text.text)) Console.WriteLine("Sub-text: " + text.text);
            };
            Host.LoadScene(0);
            Report();
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Runs of spaces are dropped, so rest rejoins the arguments with single spaces:
                // "click  Level   3" clicks "Level 3".
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                // Only parse, missing-argument and enum errors are caught and printed, so "drag 1
                // 2" reports the IndexOutOfRangeException and the loop reads the next line.
                try
                {
                    Run(words[0], words.Skip(1).ToArray(), string.Join(" ", words.Skip(1)));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    Console.WriteLine("Could not run '" + line + "': " + e.Message);
                }
            }
            Thread.Sleep(300);
            Console.WriteLine(Host.QuitRequested ? "The game quit." : "Input ended.");
        }

        /// <summary>
        /// Invariant culture, so "0.5" means one half whatever the machine's locale.
        /// </summary>
        private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        private static void Run(string command, string[] args, string rest)
        {
            switch (command)
            {
                case "frames":
                    Frames((int)Number(args[0]));
                    break;
                case "drag":
                    Vector3 from = new Vector3(Number(args[0]), Number(args[1])), to = new Vector3(Number(args[2]), Number(args[3]));
                    // At least one move step, so a step count of 0 or below still jumps straight
                    // to the end point.
                    var steps = Math.Max(1, (int)Number(args[4]));
                    // The pointer reaches the start one frame before the button goes down, so the
                    // frame with the press already has the pointer at from.
                    Host.SetPointer(from);
                    Frames(1);
                    Host.SetMouseButton(true);
                    Frames(1);
                    // Step i moves i/steps of the way: from (0,0) to (0,8) in 4 steps visits y 2,
                    // 4, 6 and 8, one frame each, ending exactly on to before the release.
                    for (var i = 1; i <= steps; i++)
                    {
                        Host.SetPointer(Vector3.Lerp(from, to, (float)i / steps));
                        Frames(1);
                    }
                    Host.SetMouseButton(false);
                    Frames(1);
                    break;
                case "key":
                    // Case-insensitive, so "key escape" gives KeyCode.Escape; an unknown name
                    // throws ArgumentException, which Main reports.
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                    Host.SetKey(key, true);
                    Frames(1);
                    Host.SetKey(key, false);
                    Frames(1);
                    break;
                case "click":
                    // Takes the first button whose object name, or whose own or child Text, equals
                    // the whole argument text.
                    var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.name == rest || x.GetComponentsInChildren<Text>().Any(t => t.text == rest));
                    if (button == null || !Host.Click(button)) Console.WriteLine("No button '" + rest + "' to click.");
                    Frames(1);
                    break;
                case "answer":
                    if (!NPBinding.UI.Answer(rest)) Console.WriteLine("No open dialog has a button '" + rest + "'.");
                    Frames(1);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("Unknown command '" + command + "'. Commands: frames N, drag X1 Y1 X2 Y2 N, click TEXT, key NAME, answer BUTTON, show.");
                    break;
            }
        }

        private static void Frames(int count)
        {
            for (var i = 0; i < count && !Host.QuitRequested; i++)
            {
                Host.Step();
                Report();
            }
        }

        /// <summary>Prints what changed: the scene with its texts, a native dialog.</summary>
        private static void Report()
        {
            // Scene texts print only when the scene name changes, listing every non-empty Text
            // found at that moment.
            if (Host.ActiveScene.name != scene)
            {
                scene = Host.ActiveScene.name;
                var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(x => x.text).Where(x => !string.IsNullOrEmpty(x));
                Console.WriteLine("Scene " + scene + " loaded. Texts: " + string.Join(" | ", texts));
            }
            var open = NPBinding.UI.OpenDialog;
            // Printed only when a different, non-null dialog is open; closing a dialog sets dialog
            // back to null, so reopening the same object prints it again.
            if (open != dialog && open != null) Console.WriteLine("Dialog: " + open.Title + " - " + open.Message + " Buttons: " + string.Join(", ", open.Buttons));
            dialog = open;
        }

        private static void Show()
        {
            Console.WriteLine("Scene " + Host.ActiveScene.name + ", coins " + Player.Instance.PlayerState.Coins);
            foreach (var gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                var text = gameObject.GetComponent<Text>();
                var sprite = gameObject.GetComponent<SpriteRenderer>();
                var canvas = gameObject.GetComponentInParent<Canvas>();
                // Elements of an overlay canvas, and everything when there is no main camera,
                // print at their transform position as is; all others go through
                // WorldToScreenPoint.
                var onScreen = Camera.main == null || (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay);
                var position = onScreen ? gameObject.transform.position : Camera.main.WorldToScreenPoint(gameObject.transform.position);
                Console.WriteLine("  " + gameObject.name + " at screen " + (Vector2)position + (text == null ? "" : " text '" + text.text + "'") + (sprite == null || sprite.sprite == null ? "" : " sprite '" + sprite.sprite.name + "'"));
            }
        }
    }
}
