/*
 * Drives the game from typed text commands in place of a player. Main registers the scene
 * builders, loads "Menu", then reads standard input line by line until it ends or "quit" is typed,
 * and hands each line, split into words, to Run. Run maps the first word to frame stepping,
 * simulated clicks, cross-platform input axes and buttons, or a text dump of the screen. Click and
 * Find locate an object by name or by a parent/child path and invoke a method on it through
 * reflection. Screen walks the scene roots and lets Describe turn each component into a line.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The example host: does the Unity player's part. Registers the scene builders, loads "Menu"
    /// and then reads typed commands from standard input (see README.md).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scenes.Register();
            PlayerLoop.LoadScene("Menu");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with "#" are skipped without an echo, so a
                // command script can hold its own comments.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                // Each command is echoed with "> " before it runs, so its output follows its
                // command in the log.
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                try
                {
                    Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    // Methods called through reflection wrap their exceptions in
                    // TargetInvocationException, so the inner message shows the real cause; an
                    // error ends only that command, not the loop.
                    Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
                }
            }
        }

        /// <summary>Runs one typed command.</summary>
        public static void Run(params string[] words)
        {
            // A missing argument, such as "frames" typed alone, throws IndexOutOfRangeException,
            // and Main prints it as an error.
            switch (words[0])
            {
                case "frames":
                    PlayerLoop.Frames(int.Parse(words[1]));
                    break;
                case "click":
                    // Words from the fourth on are joined with single spaces, so "click Panel
                    // SetName Big Car" passes "Big Car" as one argument; runs of spaces collapse,
                    // because empty entries were removed.
                    Click(words[1], words.Length > 2 ? words[2] : null, words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                    break;
                case "axis":
                    // The invariant culture makes "0.5" parse the same on any system locale.
                    CrossPlatformInputManager.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "press":
                    CrossPlatformInputManager.SetButtonDown(words[1]);
                    break;
                case "release":
                    CrossPlatformInputManager.SetButtonUp(words[1]);
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        /// <summary>
        /// What a UI Button's onClick does: calls METHOD on the first component of OBJECT that has
        /// it, with ARG parsed to its parameter type; without METHOD, a pointer click.
        /// </summary>
        public static void Click(string objectName, string method, string arg)
        {
            var go = Find(objectName);
            if (method == null)
            {
                foreach (var handler in go.GetComponents<IPointerClickHandler>())
                {
                    // With no method given, every pointer-click handler on the object gets a fresh
                    // PointerEventData.
                    handler.OnPointerClick(new PointerEventData());
                }
                return;
            }
            foreach (var component in go.GetComponents<Component>())
            {
                // Overloads are told apart only by parameter count: none without arg, one with it.
                // The first matching method on the first component, in GetComponents order, wins.
                var m = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
                if (m != null)
                {
                    // Convert.ChangeType turns the text into the parameter's type, for example "3"
                    // into int 3; a type it cannot convert to throws.
                    var args = arg == null ? new object[0]
                        : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                    m.Invoke(component, args);
                    return;
                }
            }
            throw new ArgumentException(objectName + " has no " + method);
        }

        /// <summary>The active scene object of that name (a path "A/B" picks a child of A).</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            // Only the last two path parts are checked, so "A/B/C" matches any C whose parent is
            // B; when names repeat, the first match found is taken.
            var found = Object.FindObjectsOfType<Transform>()
                .FirstOrDefault(t => t.gameObject.name == parts[parts.Length - 1]
                    && (parts.Length == 1 || (t.parent != null && t.parent.gameObject.name == parts[parts.Length - 2])));
            if (found == null)
            {
                throw new ArgumentException("no active object " + name);
            }
            return found.gameObject;
        }

        /// <summary>
        /// The renderer's stand-in: the active scene, each active panel and each active, visible
        /// Text, Slider and CanvasGroup.
        /// </summary>
        public static string Screen()
        {
            var s = "scene " + SceneManager.GetActiveScene().name + Environment.NewLine;
            // Roots are transforms without a parent, and GetComponentsInChildren without true
            // skips inactive children. Each described component adds an indented line "name:
            // description".
            foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                foreach (var t in root.GetComponentsInChildren<Transform>())
                {
                    foreach (var c in t.GetComponents<Component>())
                    {
                        var line = Describe(c);
                        if (line != null)
                        {
                            s += "  " + t.gameObject.name + ": " + line + Environment.NewLine;
                        }
                    }
                }
            }
            return s;
        }

        private static string Describe(Component c)
        {
            switch (c)
            {
                // A Text is listed only when it is enabled, not fully transparent and not empty.
                case Text text when text.enabled && text.color.a > 0 && !string.IsNullOrEmpty(text.text):
                    return "text \"" + text.text + "\"";
                case Slider slider when slider.enabled:
                    return "slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
                case CanvasGroup group:
                    return "group alpha " + group.alpha.ToString("0.00", CultureInfo.InvariantCulture);
                // A CanvasGroup is listed whatever its alpha, while a panel is listed only when
                // its PanelTransform is unset or active in the hierarchy.
                case Assets._Scripts.All.UiPanel panel when panel.PanelTransform == null || panel.PanelTransform.gameObject.activeInHierarchy:
                    return "panel " + panel.GetType().Name;
                default:
                    return null;
            }
        }
    }
}
