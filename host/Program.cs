using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Management;
using UnityEngine;
using UserInterface;

namespace Host
{
    /// <summary>
    /// The start: loads the menu scene, then reads the player's input from standard input, one line
    /// each, and prints what the screen shows after each line.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            Scenes.Start();
            Console.WriteLine(Screen());
            string line;
            while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }

                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }

                Console.WriteLine(Screen());
            }

            Application.Quit();
            return 0;
        }

        /// <summary>
        /// Runs one input line: tap, back, pause, resume, wait, park, crash, slow, waypoint, bonus,
        /// penalty, powerup, drive or quit. The frames that follow let the switch between windows finish.
        /// </summary>
        public static void Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "tap":
                    Tap(words[1], words[2], words.Length > 3 ? words[3] : null);
                    break;
                case "back":
                    Engine.PressKey(KeyCode.Escape);
                    break;
                case "pause":
                case "resume":
                    Engine.ApplicationPause(words[0] == "pause");
                    Engine.ApplicationFocus(words[0] == "resume");
                    break;
                case "wait":
                    Engine.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    return;
                case "park":
                case "crash":
                case "slow":
                case "waypoint":
                case "bonus":
                case "penalty":
                case "powerup":
                case "drive":
                    var manager = (Stages.GameManager)UnityEngine.Object.FindObjectOfType(typeof(Stages.GameManager));
                    if (manager == null)
                    {
                        throw new InvalidOperationException("no game is running");
                    }

                    var message = words[0] switch
                    {
                        "park" => "OnParked", "crash" => "OnCrashed", "slow" => "OnTooSlow", "waypoint" => "OnWaypoint",
                        "bonus" => "OnBonusStar", "penalty" => "OnTimePenalty", "powerup" => "OnUnlimitedTime", _ => "OnDriven"
                    };
                    manager.SendMessage(message, words.Length == 1 ? null
                        : words[0] == "penalty" ? (object)int.Parse(words[1]) : float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    Application.Quit();
                    return;
                default:
                    throw new InvalidOperationException("unknown input: " + words[0]);
            }

            Engine.Wait(1.5f);
        }

        /// <summary>
        /// A tap on a button sends the button's message to its window's object, as NGUI's
        /// UIButtonMessage does. The argument is a scene name or the name of a button object.
        /// </summary>
        public static void Tap(string window, string handler, string argument)
        {
            var target = Find(window) ?? throw new InvalidOperationException("no window " + window);
            var helper = target.GetComponent<UserInterfaceHelper>();
            if (!target.activeInHierarchy || (helper != null && !helper.IsVisible))
            {
                throw new InvalidOperationException(window + " does not show");
            }

            if (!target.GetComponents<MonoBehaviour>().Any(c => Engine.FindMessage(c.GetType(), handler, true) != null))
            {
                throw new InvalidOperationException(window + " has no " + handler);
            }

            // A handler the scene's buttons send to this object is reached through a button that shows and is enabled;
            // BottomButtonClick only through a bottom button of that scene.
            var buttons = handler == "BottomButtonClick"
                ? Engine.Objects.SelectMany(g => g.GetComponents<Base.BottomButton>()).Where(b => b.Target == target && b.Scene.ToString() == argument).ToList<MonoBehaviour>()
                : Messages(target, handler).ToList<MonoBehaviour>();
            if ((buttons.Count > 0 || handler == "BottomButtonClick") && !buttons.Any(Clickable))
            {
                throw new InvalidOperationException(handler + (handler == "BottomButtonClick" ? " " + argument : "") + " does not show");
            }

            if (argument == null)
            {
                target.SendMessage(handler);
                return;
            }

            var parameter = target.GetComponents<MonoBehaviour>()
                .Select(c => c.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m != null && m.GetParameters().Length == 1)?.GetParameters()[0].ParameterType;
            object value = argument;
            if (parameter == typeof(GameObject))
            {
                value = Find(argument) ?? new GameObject(argument);
            }
            else if (parameter != null && parameter.IsEnum)
            {
                value = Enum.Parse(parameter, argument);
            }
            else if (parameter != null && parameter != typeof(string))
            {
                value = Convert.ChangeType(argument, parameter, System.Globalization.CultureInfo.InvariantCulture);
            }

            target.SendMessage(handler, value);
        }

        private static System.Collections.Generic.IEnumerable<UIButtonMessage> Messages(GameObject target, string functionName)
        {
            return Engine.Objects.SelectMany(g => g.GetComponents<UIButtonMessage>()).Where(m => m.target == target && m.functionName == functionName);
        }

        /// <summary>
        /// A button takes a click when it shows and is enabled, not greyed out (UIImageButton, BottomButton), and,
        /// where another button's message clicks it (the valet parking icon), when that one does.
        /// </summary>
        private static bool Clickable(MonoBehaviour button)
        {
            var feeders = Messages(button.gameObject, "OnClick").ToList();
            return button.gameObject.activeInHierarchy && button.enabled && button.GetComponent<UIImageButton>()?.isEnabled != false
                && (button is not Base.BottomButton bottom || bottom.IsEnabled) && (feeders.Count == 0 || feeders.Any(Clickable));
        }

        /// <summary>The object of that name: windows first, then the active ones.</summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.Where(g => g.name == name).OrderBy(g => g.GetComponent<UserInterfaceHelper>() != null ? 0 : 1).ThenBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
        }

        /// <summary>
        /// The active window, the text of the visible labels of every window and popup that shows, and
        /// what the stand-ins showed since (ads, pages, the quit).
        /// </summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            var menu = UserInterfaceHelper.Managers?.Menu;
            var scene = menu is AppMenu appMenu ? appMenu.ActiveScene : menu is AppGameGui gui ? gui.ActiveScene : UserInterfaceHelper.SceneType.None;
            text.AppendLine("[" + Application.loadedLevelName + "] " + scene);
            // A popup that sits beside a hidden window's panel (the finish window's record) shows on its own.
            foreach (var window in UnityEngine.Object.FindObjectsOfType(typeof(UserInterfaceHelper)).Cast<UserInterfaceHelper>()
                         .SelectMany(w => w.IsVisible ? new[] { w.transform } : w.transform.Cast<Transform>()
                             .Where(c => c.gameObject != w.InterfaceObject && c.gameObject.activeInHierarchy && c.GetComponent<UserInterfaceHelper>() == null)))
            {
                var labels = window.GetComponentsInChildren<UILabel>()
                    .Where(l => l.enabled && l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text))
                    .Select(l => l.text);
                text.AppendLine("  " + window.name + ": " + string.Join(" | ", labels));
            }

            text.Append(string.Concat(Engine.Shown.Select(s => "  shown: " + s + Environment.NewLine)));
            Engine.Shown.Clear();

            return text.ToString().TrimEnd();
        }
    }
}
