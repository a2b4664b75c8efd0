// The engine's part (stands in for Unity's scenes and prefabs): blank templates of the client's objects, the bootstrap
// scene and the objects each loaded scene holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ThePit.Host
{
    /// <summary>
    /// Builds blank prefabs the way the inspector would have wired them: each public field of a Unity type gets a
    /// blank object of that type (a child of the template, or a prefab asset of its own for fields that name prefabs),
    /// arrays of them a few elements, [Serializable] classes are filled too, and unset strings are empty, as Unity
    /// serializes them; string fields that name scenes get the field's name.
    /// </summary>
    public static class Prefabs
    {
        const int MaxDepth = 4;
        const int ArrayLength = 3;

        static readonly Assembly EngineAssembly = typeof(UnityEngine.Object).Assembly;
        static readonly Assembly Client = typeof(ClientManager).Assembly;

        /// <summary>Abstract engine types that fields name, and the kind a prefab would hold there.</summary>
        static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
        {
            { typeof(TMP_Text), typeof(TextMeshProUGUI) },
            { typeof(Graphic), typeof(Image) },
            { typeof(MaskableGraphic), typeof(Image) },
            { typeof(Texture), typeof(Texture2D) },
            { typeof(BaseInputModule), typeof(StandaloneInputModule) },
        };

        /// <summary>Scene names given to the fields of MapSceneByWeather-like classes: the battle maps.</summary>
        public static readonly HashSet<string> MapScenes = new HashSet<string>();

        /// <summary>The manager templates SbBootstrapper instantiates, the canvas (with the UI managers) among them.</summary>
        public static GameObject[] Managers { get; private set; }

        /// <summary>The manager template's script of type T, whose prefab values the host sets.</summary>
        public static T Manager<T>() where T : Component
        {
            return Managers.Select(t => t.GetComponent<T>()).First(c => c != null);
        }

        /// <summary>
        /// Builds every template: one per concrete SbManager subclass (those with UI fields on the canvas, which also
        /// holds PanelManager.PanelContainer) and one per concrete SbPanel subclass for PanelManager.PanelPrefabs.
        /// </summary>
        public static void Build(string serverIp, int serverPort, string motdUrl)
        {
            var types = Client.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition).OrderBy(t => t.FullName).ToArray();
            var managers = types.Where(t => IsManager(t)).ToArray();
            var panels = types.Where(t => typeof(SbPanel).IsAssignableFrom(t)).ToArray();

            var canvas = UnityEngine.Engine.NewPrefab("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            var scaler = canvas.AddComponent<CanvasScaler>();
            canvas.AddComponent<EventSystem>();
            canvas.AddComponent<StandaloneInputModule>();

            var templates = new List<GameObject>();
            foreach (var type in managers)
            {
                GameObject owner;
                if (HasUiFields(type)) owner = canvas;
                else templates.Add(owner = UnityEngine.Engine.NewPrefab(type.Name));
                AddScript(owner, type, 0);
            }
            templates.Add(canvas);
            // Logging and the config first: the others read them as they wake.
            Managers = templates.OrderBy(t => t.GetComponent<SbLogManager>() != null ? 0 : t.GetComponent<SbConfigManager>() != null ? 1 : 2).ToArray();

            var panelManager = canvas.GetComponent<PanelManager>();
            foreach (var type in panels)
            {
                var template = UnityEngine.Engine.NewPrefab(type.Name);
                template.AddComponent<RectTransform>();
                panelManager.PanelPrefabs.Add((SbPanel)AddScript(template, type, 0));
            }
            // The event log, which no script names, sits on the panels over the world view: the main menu and the HUDs.
            foreach (var hud in panelManager.PanelPrefabs.Where(p => p is MainMenuPanel || p is DungeonHudPanel || p is BattleHudPanel))
                Blank(typeof(ChatEventLog), "ChatEventLog", hud.gameObject, 1, false);

            // Values a prefab holds that a blank one would not.
            var config = Manager<SbConfigManager>();
            config.LiveServerIp = serverIp;
            config.LiveServerPort = serverPort;
            if (motdUrl != null) config.MotdUrl = motdUrl;
            Manager<SbLogManager>().logHistorySize = 5000; // SbLogHandler's own default
            var ui = canvas.GetComponent<UiManager>();
            ui.CanvasResolutionDefault = scaler.referenceResolution;
            // Toggle labels: on and off in two colours, as the prefab's are, so the screen can tell them apart.
            ui.UiTextTogglesOn = new Color32(255, 214, 0, 255);
            ui.UiTextTogglesOff = new Color32(128, 128, 128, 255);
            // The portrait camera renders into a texture of the portrait size (DirePortraitManager's 256 px), as big as the
            // portrait art it is merged with.
            Manager<DireCameraManager>().PortraitCamera.targetTexture = new RenderTexture(256, 256, 24);
            var editor = (EditFighterHudPanel)panelManager.PanelPrefabs.First(p => p is EditFighterHudPanel);
            editor.PortraitBackgrounds = editor.PortraitBackgrounds.Select(t => new Texture2D(256, 256)).ToArray();
            editor.FramePlayer = editor.FrameMinion = editor.FrameOfficer = editor.FrameLeader = new Texture2D(256, 256);
            // The fighter models the character tables name: one blank character (PitCharacter and its animator) for all.
            var model = UnityEngine.Engine.NewPrefab("FighterModel");
            AddScript(model, typeof(PitCharacterAnimator), 1);
            AddScript(model, typeof(PitCharacter), 1);
            var models = Manager<DireFighterPrefabManager>();
            models.Fallback = model;
            foreach (var byArmor in new[] { models.Default, models.Female }.SelectMany(r => r.GetType().GetFields().Select(f => f.GetValue(r))))
                foreach (var f in byArmor.GetType().GetFields()) f.SetValue(byArmor, model);
            // The chat lines' input boxes clear when a line is sent.
            foreach (var chat in panelManager.PanelPrefabs.SelectMany(p => p.GetComponentsInChildren<ChatInputBar>(true)))
                chat.InputControl.ClearOnSubmit = true;
            // The banner editor's colour sliders span a colour byte: GuildBannerPanel reads and sets them as bytes.
            foreach (var slider in panelManager.PanelPrefabs.OfType<GuildBannerPanel>().SelectMany(p => p.GetComponentsInChildren<Slider>(true)))
                slider.maxValue = 255;
        }

        static bool IsManager(Type t)
        {
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(SbManager<>)) return true;
            return false;
        }

        static bool HasUiFields(Type t)
        {
            return t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => ElementType(f.FieldType))
                .Any(e => typeof(UIBehaviour).IsAssignableFrom(e) || typeof(Canvas).IsAssignableFrom(e) || typeof(CanvasGroup).IsAssignableFrom(e) || typeof(SbPanel).IsAssignableFrom(e));
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return t;
        }

        /// <summary>Fields that name prefabs (or sit in a class of prefabs) point at assets, not at parts of the template.</summary>
        static bool NamesPrefab(FieldInfo f)
        {
            return f.Name.Contains("Prefab") || f.DeclaringType.Name.Contains("Prefab");
        }

        static bool NamesScene(FieldInfo f)
        {
            return f.Name.Contains("Scene") || f.DeclaringType.Name.Contains("Scene");
        }

        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && t.Assembly == Client && !typeof(Delegate).IsAssignableFrom(t)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>Fills target's serialized fields; owner is the GameObject its blank parts go under.</summary>
        static void Fill(object target, GameObject owner, int depth, bool assets, string path)
        {
            if (depth > MaxDepth) return;
            foreach (var f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly || f.IsNotSerialized || f.DeclaringType.Assembly == EngineAssembly) continue;
                var t = f.FieldType;
                var value = f.GetValue(target);
                var name = path + f.Name;
                bool asset = assets || NamesPrefab(f);
                if (t == typeof(string))
                {
                    if (value != null) continue;
                    if (NamesScene(f))
                    {
                        f.SetValue(target, name);
                        if (path != "") MapScenes.Add(name);
                    }
                    else f.SetValue(target, "");
                }
                else if (typeof(UnityEngine.Object).IsAssignableFrom(t))
                {
                    if (value == null) f.SetValue(target, Blank(t, name, owner, depth + 1, asset));
                }
                else if (t.IsArray && t.GetArrayRank() == 1)
                {
                    var e = t.GetElementType();
                    var array = (Array)value ?? Array.CreateInstance(e, typeof(UnityEngine.Object).IsAssignableFrom(e) ? ArrayLength : 0);
                    FillList(array, e, name, owner, depth, asset);
                    f.SetValue(target, array);
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var e = t.GetGenericArguments()[0];
                    var list = (IList)value ?? (IList)Activator.CreateInstance(t);
                    if (list.Count == 0 && typeof(UnityEngine.Object).IsAssignableFrom(e) && !e.IsAbstract)
                        for (int i = 0; i < ArrayLength; i++) list.Add(null);
                    FillList(list, e, name, owner, depth, asset);
                    f.SetValue(target, list);
                }
                else if (IsPlainSerializable(t))
                {
                    if (value == null) f.SetValue(target, value = Activator.CreateInstance(t, true));
                    Fill(value, owner, depth + 1, asset, name + "_");
                }
            }
        }

        static void FillList(IList list, Type e, string name, GameObject owner, int depth, bool asset)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (typeof(UnityEngine.Object).IsAssignableFrom(e))
                {
                    if (list[i] == null) list[i] = Blank(e, name + i, owner, depth + 1, asset);
                }
                else if (list[i] != null && IsPlainSerializable(e))
                    Fill(list[i], owner, depth + 1, asset, name + i + "_");
            }
        }

        /// <summary>
        /// A blank object of type t: a GameObject or a component on a new object (under owner, or a prefab of its own
        /// when asset), scripts filled in turn; other Unity objects (sprites, clips, materials...) plain and named.
        /// </summary>
        static UnityEngine.Object Blank(Type t, string name, GameObject owner, int depth, bool asset)
        {
            Type concrete;
            if (Concrete.TryGetValue(t, out concrete)) t = concrete;
            if (t.IsAbstract || depth > MaxDepth) return null;
            if (typeof(Component).IsAssignableFrom(t) && !typeof(Transform).IsAssignableFrom(t) && t.Assembly == EngineAssembly)
            {
                // A widget the template's own object already has, like the canvas, is the one a designer would pick.
                var own = owner.GetComponent(t);
                if (own != null) return own;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go;
                if (asset) go = UnityEngine.Engine.NewPrefab(name);
                else (go = new GameObject(name)).transform.SetParent(owner.transform, false);
                // The parts of a UI object, and the prefabs it names, are UI objects too, as is a script's own object when
                // the script shows texts or images (a health bar the manager places on the screen).
                if (owner.GetComponent<RectTransform>() != null || HasUiFields(t)) go.AddComponent<RectTransform>();
                // A state graphic (PinnedGraphic, BrokenIcon...) is hidden in the prefab until its script shows it.
                if (t == typeof(GameObject)) { go.SetActive(!Devices.IsStateGraphic(name)); return go; }
                if (typeof(Transform).IsAssignableFrom(t)) return t == typeof(Transform) ? go.transform : go.AddComponent(t);
                return AddScript(go, t, depth);
            }
            var o = (UnityEngine.Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        /// <summary>
        /// Adds a component; a script gets the components it reads from its own object first (as its prefab held
        /// them beside it), then its fields filled.
        /// </summary>
        static Component AddScript(GameObject go, Type t, int depth)
        {
            if (t.Assembly == EngineAssembly) return go.AddComponent(t);
            foreach (var beside in OwnComponents(t))
                if (go.GetComponent(beside) == null) AddScript(go, beside, depth);
            var c = go.AddComponent(t);
            Fill(c, go, depth, false, "");
            Nest(c);
            return c;
        }

        /// <summary>
        /// Parts a script hides with the container they sit in, where the names do not show it: Class.Part, container.
        /// </summary>
        static readonly Dictionary<string, string> Containers = new Dictionary<string, string>
        {
            { "ReadMailPanel.AttachedSilversContainer", "AttachmentContainer" },
            { "ReadMailPanel.AttachedItemContainer", "AttachmentContainer" },
            { "ItemButton.AuctionExpireTime", "PriceContainer" },
            { "FighterButton.AuctionExpireTime", "PriceContainer" },
            { "DungeonHudPanel.ActionStatusText", "ActionBarContainer" },
            // A battle health bar's numbers sit in its text variant and hide with it (FighterHealthBar shows one variant).
            { "FighterHealthBar.HealthBarText", "HealthBarWithText" },
            // A battle weapon button's texts and icon hide with it (HideFighterControls, SetAttackUiState).
            { "BattleHudPanel.Weapon1Name", "Weapon1" }, { "BattleHudPanel.Weapon1Speed", "Weapon1" }, { "BattleHudPanel.Weapon1Damage", "Weapon1" },
            { "BattleHudPanel.Weapon1Icon", "Weapon1" }, { "BattleHudPanel.Weapon1HitChanceContainer", "Weapon1" }, { "BattleHudPanel.Weapon1PointBlankWarning", "Weapon1" },
            { "BattleHudPanel.Weapon2Name", "Weapon2" }, { "BattleHudPanel.Weapon2Speed", "Weapon2" }, { "BattleHudPanel.Weapon2Damage", "Weapon2" },
            { "BattleHudPanel.Weapon2Icon", "Weapon2" }, { "BattleHudPanel.Weapon2HitChanceContainer", "Weapon2" }, { "BattleHudPanel.Weapon2PointBlankWarning", "Weapon2" },
            { "BattleHudPanel.Weapon1PointBlankText", "Weapon1PointBlankWarning" }, { "BattleHudPanel.Weapon2PointBlankText", "Weapon2PointBlankWarning" },
            { "BattleHudPanel.Weapon1TargetName", "Weapon1TargetButton" }, { "BattleHudPanel.Weapon2TargetName", "Weapon2TargetButton" },
            { "WorldMapDungeon.TitleGuildHall", "GuildHall" },
        };

        /// <summary>
        /// Puts a script's parts inside the container its code hides them with, as the prefab holds them: X... inside
        /// XContainer, XText inside X or XButton, and the parts Containers names.
        /// </summary>
        static void Nest(Component script)
        {
            var parts = script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Select(f => new { f.Name, Object = f.GetValue(script) is Component c ? c.gameObject : f.GetValue(script) as GameObject })
                .Where(p => p.Object != null && p.Object.transform.parent == script.transform).ToArray();
            foreach (var part in parts)
            {
                string listed;
                Containers.TryGetValue(script.GetType().Name + "." + part.Name, out listed);
                var container = parts.Where(p => p != part && (p.Name == listed || Holds(p.Name, part.Name)))
                    .OrderBy(p => p.Name == listed ? 0 : 1).ThenByDescending(p => p.Name.Length).FirstOrDefault();
                // A list's scroll view (XScroll) holds its rows' container (XContainer), not the other way round.
                if (container == null || part.Object.GetComponent<ScrollRect>() != null || Inside(container.Object.transform, part.Object.transform)) continue;
                part.Object.transform.SetParent(container.Object.transform, false);
            }
        }

        static bool Holds(string container, string part)
        {
            var stem = container.EndsWith("Container") ? container.Substring(0, container.Length - 9) : "";
            return stem != "" && part.StartsWith(stem) || part == container + "Text" || part.EndsWith("Text") && container == part.Substring(0, part.Length - 4) + "Button";
        }

        static bool Inside(Transform t, Transform ancestor)
        {
            for (; t != null; t = t.parent)
                if (t == ancestor) return true;
            return false;
        }

        /// <summary>The T of each GetComponent&lt;T&gt;() a script calls on itself (ldarg.0; call Component.GetComponent).</summary>
        static IEnumerable<Type> OwnComponents(Type t)
        {
            var found = new HashSet<Type>();
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var il = m.GetMethodBody()?.GetILAsByteArray();
                if (il == null) continue;
                for (int i = 0; i + 5 < il.Length; i++)
                {
                    if (il[i] != 0x02 || (il[i + 1] != 0x28 && il[i + 1] != 0x6F)) continue;
                    try
                    {
                        var called = t.Module.ResolveMethod(BitConverter.ToInt32(il, i + 2), t.GetGenericArguments(), m.IsGenericMethod ? m.GetGenericArguments() : null);
                        if (called.Name == "GetComponent" && called.IsGenericMethod && called.DeclaringType == typeof(Component))
                        {
                            var c = called.GetGenericArguments()[0];
                            if (typeof(Component).IsAssignableFrom(c) && !c.IsAbstract && !typeof(Transform).IsAssignableFrom(c)) found.Add(c);
                        }
                    }
                    catch (ArgumentException) { }
                }
            }
            return found;
        }

        /// <summary>
        /// The first scene: SbSceneBootstrap, which loads the start scene; when that one loads, an SbBootstrapper
        /// holding the manager templates. Every later scene gets the scene-level objects the scripts look for.
        /// </summary>
        public static void Start()
        {
            var bootstrap = new GameObject("SbSceneBootstrap").AddComponent<SbSceneBootstrap>();
            var startScene = bootstrap.StartGameSceneName;
            SceneManager.HostSceneLoaded = scene =>
            {
                if (scene == startScene)
                {
                    var bootstrapper = new GameObject("SbBootstrapper").AddComponent<SbBootstrapper>();
                    bootstrapper.Prefabs = Managers;
                    bootstrapper.SteamPrefabs = new GameObject[0];
                }
                else
                    UnityEngine.Object.Instantiate(SceneTemplate(scene)).name = scene;
            };
        }

        static readonly Dictionary<string, GameObject> scenes = new Dictionary<string, GameObject>();

        /// <summary>A scene's objects under one root: its main camera, and the battle map's scenery on a map scene.</summary>
        static GameObject SceneTemplate(string scene)
        {
            GameObject root;
            if (scenes.TryGetValue(scene, out root)) return root;
            root = UnityEngine.Engine.NewPrefab(scene);
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.SetParent(root.transform, false);
            camera.AddComponent<Camera>();
            if (MapScenes.Contains(scene) || scene == UiManager.SCENE_BATTLE_EMPTY)
            {
                var scenery = new GameObject("MapSceneryObjects");
                scenery.transform.SetParent(root.transform, false);
                AddScript(scenery, typeof(MapSceneryObjects), 0);
            }
            return scenes[scene] = root;
        }
    }
}
