/*
 * Runs the built menu from the console. Main builds the scene, runs half a second of frames and
 * prints the view. Each later line goes to Do, which turns it into a click, hold, text entry,
 * gamepad change, wait or key press and then runs frames so transitions can settle. Print reports
 * the menu state, texts, enabled renderers' materials and marker heights, plus the level loads,
 * movies and quit that Host recorded since the last print, and clears those lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.GUI;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Loads the main menu, then reads one command a line and runs frames after each:
    /// a key name (Up, Down, Left, Right, Return, Escape, Backspace, Space, Tab), "click NAME", "hold NAME SECONDS",
    /// "type TEXT", "gamepad on", "gamepad off", "wait SECONDS". After each line it prints what the player sees.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Key names match without regard to case, so "up" and "UP" both give UpArrow.
        /// </summary>
        private static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
        {
            { "Up", KeyCode.UpArrow }, { "Down", KeyCode.DownArrow }, { "Left", KeyCode.LeftArrow }, { "Right", KeyCode.RightArrow },
            { "Return", KeyCode.Return }, { "Escape", KeyCode.Escape }, { "Backspace", KeyCode.Backspace },
            { "Space", KeyCode.Space }, { "Tab", KeyCode.Tab }
        };

        /// <summary>
        /// Frames are stepped at 60 per second.
        /// </summary>
        private const float Frame = 1f / 60f;
        private static MainMenuScene scene;
        /// <summary>
        /// The same device object is attached and detached on each gamepad command.
        /// </summary>
        private static readonly InputDevice Gamepad = new InputDevice();

        public static void Main()
        {
            scene = new MainMenuScene();
            Host.Run(0.5f, Frame);
            Console.WriteLine(Print());

            string line;
            // Stops when the game asks to quit or input ends.
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line);
                // Do returns text only for an error, such as "unknown command" or "no visible
                // NAME", and that text is printed instead of the state.
                Console.WriteLine(Do(line.Trim()) ?? Print());
            }
        }

        private static string Do(string line)
        {
            // Splits into at most two parts: "hold SoundsUp 2" gives the command "hold" and the
            // argument "SoundsUp 2".
            var words = line.Split(new[] { ' ' }, 2);
            var arg = words.Length > 1 ? words[1] : string.Empty;
            KeyCode key;
            switch (words[0].ToLowerInvariant())
            {
                case "click":
                    return Touch(arg, Frame);
                case "hold":
                    var parts = arg.Split(' ');
                    // Invariant culture makes "1.5" parse the same on every system locale.
                    return Touch(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
                case "type":
                    // Sets the redeem field's text directly, without going through the on-screen
                    // keyboard.
                    scene.Extras.redeemCodeInput.text = arg;
                    break;
                case "gamepad":
                    // Any argument other than "on" detaches the device.
                    if (arg == "on") InputManager.AttachDevice(Gamepad);
                    else InputManager.DetachDevice(Gamepad);
                    break;
                case "wait":
                    // A wait returns without the extra settling time the other commands get.
                    Host.Run(float.Parse(arg, CultureInfo.InvariantCulture), Frame);
                    return null;
                default:
                    if (!Keys.TryGetValue(words[0], out key)) return "unknown command";
                    Host.PressKey(key);
                    break;
            }
            // 0.6 seconds of frames after each type, gamepad or key command.
            Host.Run(0.6f, Frame);
            return null;
        }

        // Presses a visible button, or touches a visible 3D GUI object with the mouse for the given time.
        private static string Touch(string name, float seconds)
        {
            // Matches the first active component whose object has this name. Transforms are
            // skipped because every object has one.
            var target = Object.FindObjectsOfType(typeof(Component)).Cast<Component>().FirstOrDefault(c => c.name == name && !(c is Transform));
            if (target == null) return "no visible " + name;
            var button = target.GetComponent<Button>();
            if (button != null)
            {
                // A disabled or non-interactable button is ignored without a message, but frames
                // still run.
                if (button.enabled && button.interactable) button.onClick.Invoke();
            }
            else
            {
                // Targets without a Button are pressed with the mouse at their screen point, seen
                // through the game manager's camera, for the given time, then released.
                Host.SetMouse(scene.GameManager.MainCamera.WorldToScreenPoint(target.transform.position), true);
                Host.Run(seconds, Frame);
                Host.SetMouse(Input.mousePosition, false);
            }
            Host.Run(0.6f, Frame);
            return null;
        }

        private static string Print()
        {
            var lines = new List<string> { "state: " + MainMenuV2.State, "camera target: " + scene.Camera.Target };
            var texts = Object.FindObjectsOfType(typeof(Text)).Cast<Text>().Select(t => t.text)
                .Concat(Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Select(t => t.text))
                .Where(t => t.Length > 0);
            lines.Add("texts: " + string.Join(" | ", texts));
            // Material names of enabled renderers only.
            var images = Object.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>().Where(r => r.enabled).Select(r => r.material.name);
            if (images.Any()) lines.Add("images: " + string.Join(" | ", images));
            // Each object named "...Marker" is reported with its local y, which shows the
            // highlighted item.
            foreach (var t in Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name.EndsWith("Marker")))
                lines.Add("marker: " + t.name + " at y=" + t.localPosition.y);
            foreach (var level in Host.LevelsRequested) lines.Add("level loaded: scene " + level);
            foreach (var movie in Host.MoviesPlayed) lines.Add("movie played: " + movie);
            if (Host.QuitRequested) lines.Add("quit");
            // Cleared so each print lists only events since the previous one.
            Host.LevelsRequested.Clear();
            Host.MoviesPlayed.Clear();
            return string.Join(Environment.NewLine, lines);
        }
    }
}
