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

        /// <summary>
        /// What a click or type names: the top visible panel of that class, else the first active object of that class in
        /// the visible panels (top first), then elsewhere in the scene (the world map's markers). "Class[n]" takes the
        /// n-th (from 0), "Class[text]" the first that shows text.
        /// </summary>
        static MonoBehaviour FindPanel(string name)
        {
            var panel = VisiblePanels().LastOrDefault(p => p.GetType().Name == name);
            if (panel != null) return panel;
            string filter = null;
            int open = name.IndexOf('['), index = 0;
            if (open > 0 && name.EndsWith("]"))
            {
                filter = name.Substring(open + 1, name.Length - open - 2);
                name = name.Substring(0, open);
                if (int.TryParse(filter, out index)) filter = null;
            }
            var target = VisiblePanels().Reverse().SelectMany(p => p.GetComponentsInChildren<MonoBehaviour>())
                .Concat(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy))
                .Where(b => b.GetType().Name == name && (filter == null || b.GetComponentsInChildren<Component>().Any(c => TextOf(c)?.Contains(filter) == true)))
                .ElementAtOrDefault(index);
            if (target == null) throw new ArgumentException("no visible " + name + (filter == null ? "" : " showing " + filter));
            return target;
        }

        /// <summary>
        /// The world map's dungeon markers while it shows, the battle's health bars and floating texts, then each visible
        /// panel (bottom first, top last), and the texts their Text, TMP_Text and InputField children show, named by the panel's field that references them, else by their object path (a toggle's label that is on ends in
        /// [on]), and the state graphics shown; then the status bar, the Steam overlay and the blocking overlay.
        /// </summary>
        public static void Screen()
        {
            Console.WriteLine("-- screen (bottom first, top last)");
            var markers = WorldMapManager.WorldMapIsVisible ? UnityEngine.Object.FindObjectsOfType<WorldMapDungeon>().Where(m => m.gameObject.activeInHierarchy) : new WorldMapDungeon[0];
            // The battle scene's health bars and floating texts over its fighters, while they show.
            var overlays = UnityEngine.Object.FindObjectsOfType<FighterHealthBar>().Cast<MonoBehaviour>()
                .Concat(UnityEngine.Object.FindObjectsOfType<FighterFloatingText>()).Where(o => o.gameObject.activeInHierarchy);
            foreach (var panel in markers.Cast<MonoBehaviour>().Concat(overlays).Concat(VisiblePanels()))
            {
                Console.WriteLine("[" + panel.GetType().Name + "]");
                var names = FieldNames(panel);
                foreach (var c in panel.GetComponentsInChildren<Component>())
                {
                    string text = TextOf(c) ?? (IsMarker(c) ? "(shown)" : null);
                    // A toggle's label in UiManager's "on" colour (UiManager.SetUiToggleButton) shows as [on].
                    if ((c is Text || c is TMP_Text) && UiManager.Instance != null && ((Graphic)c).color == UiManager.Instance.UiTextTogglesOn)
                        text = (text + " [on]").TrimStart();
                    if (string.IsNullOrEmpty(text)) continue;
                    Console.WriteLine("  " + Name(panel, c.gameObject, names) + ": " + text.Replace("\n", "\n    "));
                }
            }
            var ui = UiManager.Instance;
            if (ui != null && ui.StatusBar.activeInHierarchy)
                Console.WriteLine("[StatusBar] " + string.Join(" | ", new[] { ui.StatusBarSilversText, ui.StatusBarSkullsText, ui.StatusBarLocationText }.Select(t => t.text)));
            if (SteamDistribution.Waiting != null) Console.WriteLine("[Steam overlay] " + SteamDistribution.Waiting);
            var popups = PopupManager.Instance;
            if (popups != null && popups.BlockingOverlay.activeInHierarchy)
                Console.WriteLine("[blocked] " + popups.BlockingOverlayText.text);
            Console.WriteLine("--");
        }

        static Dictionary<object, string> FieldNames(MonoBehaviour panel)
        {
            var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            foreach (var f in panel.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var c = f.GetValue(panel) as Component;
                var g = c != null ? c.gameObject : f.GetValue(panel) as GameObject;
                if (g != null && !names.ContainsKey(g)) names[g] = f.Name;
            }
            return names;
        }

        static string TextOf(Component c)
        {
            return c is Text t ? t.text : c is TMP_Text tmp ? tmp.text : c is InputField input ? input.text : null;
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
        /// type Panel.Field text (or Panel.Part.Field): the field (SbTextInput or InputField) is selected, cleared and
        /// typed into, each character through the field's validation, and left.
        /// </summary>
        public static void Type(string target, string text)
        {
            string member;
            var owner = Owner(target, out member);
            var value = Member(owner, member);
            var input = value is SbTextInput sb ? sb.Input : value as InputField;
            if (input == null) throw new ArgumentException(target + " is not an input field");
            input.ActivateInputField();
            input.text = string.Empty;
            input.HostType(text);
            input.DeactivateInputField();
        }

        /// <summary>
        /// click Panel.Method [argument]: calls the visible panel's button method as the wired button would; also a
        /// part's (Panel.Part.Method), a list row's (Row.Method), or an object's inside the panel as `screen` names it
        /// (Panel.Path.Method, with #N for the Nth of several such objects).
        /// </summary>
        public static void Click(string target, string argument)
        {
            string name;
            var owner = Owner(target, out name);
            var methods = owner.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length == (argument == null ? 0 : 1) ? 0 : 1).ToArray();
            if (methods.Length == 0) throw new ArgumentException("no button method " + target);
            var method = methods[0];
            var parameters = method.GetParameters();
            var args = parameters.Length == 0 ? null : new[] { Parse(parameters[0].ParameterType, argument) };
            try { method.Invoke(owner, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>key NAME: presses a key (a UnityEngine.KeyCode, e.g. Return) for the next frame.</summary>
        public static void Key(string name)
        {
            Input.HostPressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
        }

        /// <summary>
        /// Panel.Part.Member: the visible panel, then each part named (a public field or property, e.g. the chat
        /// panel's ChatPanel.Input), and the last name's owner.
        /// </summary>
        static object Owner(string target, out string member)
        {
            var path = After(target).Split('.');
            var panel = FindPanel(Before(target));
            object owner = panel;
            member = path[path.Length - 1];
            for (int i = 0; i < path.Length - 1 && owner != null; i++)
                owner = Member(owner, path[i]);
            return owner ?? ByScreenName(panel, After(target).Substring(0, After(target).LastIndexOf('.')), member)
                ?? throw new ArgumentException("no part " + target);
        }

        /// <summary>The Nth object inside the panel that `screen` names path (path#N) and that has the member.</summary>
        static object ByScreenName(MonoBehaviour panel, string path, string member)
        {
            if (panel == null) return null;
            int hash = path.LastIndexOf('#'), n = hash < 0 ? 1 : int.Parse(path.Substring(hash + 1));
            if (hash >= 0) path = path.Substring(0, hash);
            var names = FieldNames(panel);
            return panel.GetComponentsInChildren<MonoBehaviour>().Where(c => c != panel && Name(panel, c.gameObject, names) == path
                && c.GetType().GetMember(member).Length > 0).Skip(n - 1).FirstOrDefault();
        }

        /// <summary>
        /// A public field or property, else a visible component of that type under a component (a list row; Type[n]: the
        /// n-th from 0 in screen order).
        /// </summary>
        static object Member(object owner, string name)
        {
            int bracket = name.IndexOf('['), n = bracket < 0 ? 0 : int.Parse(name.Substring(bracket + 1).TrimEnd(']'), CultureInfo.InvariantCulture);
            var type = bracket < 0 ? name : name.Substring(0, bracket);
            return owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(owner)
                ?? owner.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(owner)
                ?? (owner as Component)?.GetComponentsInChildren<Component>().Where(c => c.GetType().Name == type).ElementAtOrDefault(n);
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
