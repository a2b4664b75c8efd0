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
        /// Each visible panel (bottom first, top last) and the texts its Text, TMP_Text and InputField children show,
        /// named by the panel's field that references them, else by their object path, and the state graphics shown; then the
        /// blocking overlay.
        /// </summary>
        public static void Screen()
        {
            Console.WriteLine("-- screen (bottom first, top last)");
            foreach (var panel in VisiblePanels())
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
                    string text = c is Text t ? t.text : c is TMP_Text tmp ? tmp.text : c is InputField input ? input.text : IsMarker(c) ? "(shown)" : null;
                    if (string.IsNullOrEmpty(text)) continue;
                    Console.WriteLine("  " + Name(panel, c.gameObject, names) + ": " + text.Replace("\n", "\n    "));
                }
            }
            var popups = PopupManager.Instance;
            if (popups != null && popups.BlockingOverlay.activeInHierarchy)
                Console.WriteLine("[blocked] " + popups.BlockingOverlayText.text);
            Console.WriteLine("--");
        }

        /// <summary>A plain object named as a state graphic (PinnedGraphic, BrokenIcon, NoDropLabel...): shown while active.</summary>
        static bool IsMarker(Component c)
        {
            return c is Transform && c.gameObject.GetComponents<Component>().Length == 1 && c.transform.childCount == 0 && IsStateGraphic(c.gameObject.name);
        }

        public static bool IsStateGraphic(string name)
        {
            return name.EndsWith("Graphic") || name.EndsWith("Icon") || name.EndsWith("Label");
        }

        static string Name(SbPanel panel, GameObject g, Dictionary<object, string> names)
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
        /// click Panel.Method [argument]: calls the visible panel's button method as the wired button would. A button
        /// inside the panel is named by its path as `screen` shows it, e.g. Panel.ItemListContainer.ItemButtonPrefab(Clone).OnClick;
        /// Name#2 is the second active child of that name.
        /// </summary>
        public static void Click(string target, string argument)
        {
            var panel = FindPanel(Before(target));
            var name = After(target);
            object owner = panel;
            int last = name.LastIndexOf('.');
            if (last > 0)
            {
                var g = Child(panel, name.Substring(0, last));
                name = name.Substring(last + 1);
                owner = g.GetComponents<Component>().FirstOrDefault(c => c.GetType().GetMethods().Any(m => m.Name == name));
                if (owner == null) throw new ArgumentException("no button method " + target);
            }
            var methods = owner.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length == (argument == null ? 0 : 1) ? 0 : 1).ToArray();
            if (methods.Length == 0) throw new ArgumentException("no button method " + target);
            var method = methods[0];
            var parameters = method.GetParameters();
            var args = parameters.Length == 0 ? null : new[] { Parse(parameters[0].ParameterType, argument) };
            try { method.Invoke(owner, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>The active object at a path under the panel: a panel field or a child's name first, then children's names.</summary>
        static GameObject Child(SbPanel panel, string path)
        {
            var t = panel.transform;
            foreach (var part in path.Split('.'))
            {
                var value = t == panel.transform ? panel.GetType().GetField(part, BindingFlags.Public | BindingFlags.Instance)?.GetValue(panel) : null;
                var g = value is Component c ? c.gameObject : value as GameObject;
                if (g == null)
                {
                    int hash = part.LastIndexOf('#'), nth = hash > 0 ? int.Parse(part.Substring(hash + 1)) : 1;
                    var childName = hash > 0 ? part.Substring(0, hash) : part;
                    g = t.Cast<Transform>().Select(o => o.gameObject).Where(o => o.activeSelf && o.name == childName).Skip(nth - 1).FirstOrDefault();
                }
                if (g == null || !g.activeInHierarchy) throw new ArgumentException("no visible " + part + " in " + path);
                t = g.transform;
            }
            return t.gameObject;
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
            int dot = target.IndexOf('.');
            if (dot < 0) throw new ArgumentException("expected Panel.Member, got " + target);
            return target.Substring(0, dot);
        }

        static string After(string target)
        {
            return target.Substring(target.IndexOf('.') + 1);
        }
    }
}
