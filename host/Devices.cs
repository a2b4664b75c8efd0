// The engine's part (stands in for Unity's screen and input devices): prints what the visible panels show, types
// into their input fields and presses their buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ThePit.Host
{
    public static class Devices
    {
        /// <summary>The visible panels, bottom first and top last (the order of PanelManager.PanelContainer's children).</summary>
        static SbPanel[] VisiblePanels()
        {
            var manager = PanelManager.Instance;
            return manager == null ? new SbPanel[0] : manager.GetAllPanels(false).Reverse().ToArray();
        }

        static SbPanel FindPanel(string name)
        {
            var panel = VisiblePanels().LastOrDefault(p => p.GetType().Name == name);
            if (panel == null) throw new ArgumentException("no visible panel " + name);
            return panel;
        }

        /// <summary>
        /// What a click names: the top visible panel of that class, else the first active object of that class in the
        /// visible panels (top first), then elsewhere in the scene (the world map's markers); "Class[text]" takes the
        /// first that shows text.
        /// </summary>
        static MonoBehaviour FindTarget(string name)
        {
            string filter = null;
            int open = name.IndexOf('[');
            if (open > 0 && name.EndsWith("]"))
            {
                filter = name.Substring(open + 1, name.Length - open - 2);
                name = name.Substring(0, open);
            }
            var target = VisiblePanels().Reverse().SelectMany(p => p.GetComponentsInChildren<MonoBehaviour>())
                .Concat(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy))
                .FirstOrDefault(b => b.GetType().Name == name && (filter == null || b.GetComponentsInChildren<Component>().Any(c => TextOf(c)?.Contains(filter) == true)));
            if (target == null) throw new ArgumentException("no visible " + name + (filter == null ? "" : " showing " + filter));
            return target;
        }

        static string TextOf(Component c)
        {
            return c is Text t ? t.text : c is TMP_Text tmp ? tmp.text : c is InputField input ? input.text : null;
        }

        /// <summary>
        /// The world map's dungeon markers while it shows, then each visible panel (bottom first, top last): the texts
        /// their Text, TMP_Text and InputField children show, named by the field that references them, else by their
        /// object path; then the blocking overlay.
        /// </summary>
        public static void Screen()
        {
            Console.WriteLine("-- screen (bottom first, top last)");
            var markers = WorldMapManager.WorldMapIsVisible ? UnityEngine.Object.FindObjectsOfType<WorldMapDungeon>().Where(m => m.gameObject.activeInHierarchy) : new WorldMapDungeon[0];
            foreach (var panel in markers.Cast<MonoBehaviour>().Concat(VisiblePanels()))
            {
                Console.WriteLine("[" + panel.GetType().Name + "]");
                var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
                foreach (var f in panel.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var c = f.GetValue(panel) as Component;
                    var g = c != null ? c.gameObject : f.GetValue(panel) as GameObject;
                    if (g != null && !names.ContainsKey(g)) names[g] = f.Name;
                }
                foreach (var c in panel.GetComponentsInChildren<Component>())
                {
                    string text = TextOf(c);
                    if (string.IsNullOrEmpty(text)) continue;
                    Console.WriteLine("  " + Name(panel, c.gameObject, names) + ": " + text.Replace("\n", "\n    "));
                }
            }
            var popups = PopupManager.Instance;
            if (popups != null && popups.BlockingOverlay.activeInHierarchy)
                Console.WriteLine("[blocked] " + popups.BlockingOverlayText.text);
            Console.WriteLine("--");
        }

        static string Name(MonoBehaviour panel, GameObject g, Dictionary<object, string> names)
        {
            var path = new List<string>();
            for (var t = g.transform; t != null && t != panel.transform; t = t.parent)
            {
                string field;
                if (names.TryGetValue(t.gameObject, out field)) { path.Insert(0, field); break; }
                path.Insert(0, t.gameObject.name);
            }
            return string.Join(".", path);
        }

        /// <summary>
        /// type Panel.Field text: the field (SbTextInput or InputField) is selected, cleared and typed into, each
        /// character through the field's validation, and left.
        /// </summary>
        public static void Type(string target, string text)
        {
            var panel = FindPanel(Before(target));
            var member = After(target);
            var value = panel.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance)?.GetValue(panel)
                ?? panel.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance)?.GetValue(panel);
            var input = value is SbTextInput sb ? sb.Input : value as InputField;
            if (input == null) throw new ArgumentException(target + " is not an input field");
            input.ActivateInputField();
            input.text = string.Empty;
            input.HostType(text);
            input.DeactivateInputField();
        }

        /// <summary>
        /// click Panel.Method [argument]: calls the visible panel's button method as the wired button would; a list's
        /// button (Class[text].Method) or a scene object's the same way.
        /// </summary>
        public static void Click(string target, string argument)
        {
            var panel = FindTarget(Before(target));
            var name = After(target);
            var methods = panel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length == (argument == null ? 0 : 1) ? 0 : 1).ToArray();
            if (methods.Length == 0) throw new ArgumentException("no button method " + target);
            var method = methods[0];
            var parameters = method.GetParameters();
            var args = parameters.Length == 0 ? null : new[] { Parse(parameters[0].ParameterType, argument) };
            try { method.Invoke(panel, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static object Parse(Type type, string argument)
        {
            if (argument == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return argument;
            if (type.IsEnum) return Enum.Parse(type, argument, true);
            if (type == typeof(bool)) return bool.Parse(argument);
            return Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
        }

        static string Before(string target)
        {
            int dot = target.LastIndexOf('.');
            if (dot < 0) throw new ArgumentException("expected Panel.Member, got " + target);
            return target.Substring(0, dot);
        }

        static string After(string target)
        {
            return target.Substring(target.LastIndexOf('.') + 1);
        }
    }
}
