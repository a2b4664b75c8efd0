/*
 * Holds the client's settings as plain property objects grouped under ClientConfig, which
 * SbConfigManager loads from and saves to XML; each sub-config sets its own defaults in its
 * constructor. KeyBindingConfig keeps an array of bindings, settles key clashes by context and
 * marks itself changed when it adds, clears or rebinds. SbDebugInfo samples frame rate and memory
 * each frame and tracks how long the frame rate stays low, and SbInputEventModule keeps one input
 * module per platform and scales the drag threshold to the canvas. SbIgnoreLightSettings is a
 * marker that lighting setup checks for.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Brarator.Unity
{
    public class KeyBinding
    {
        public bool DisplayOnly { get; set; }
        public string Context { get; set; }
        public string Name { get; set; }
        public KeyCode Key { get; set; }
        public int SortOrder { get; set; }

        /// <summary>
        /// A null or empty context on either side matches every context, so such a binding clashes
        /// with all others; a null other never matches and the same instance always does. Example:
        /// "Map" and "" match, "Map" and "Chat" do not.
        /// </summary>
        public bool IsSameContext(KeyBinding other)
        {
            if (other == null) return false;
            if (other == this) return true;
            if (String.IsNullOrEmpty(Context)) return true;
            if (String.IsNullOrEmpty(other.Context)) return true;

            return Context.Equals(other.Context);
        }
    }

    public class KeyBindingConfig
    {
        private bool _hasChanged;
        /// <summary>
        /// Starts as an empty array so Set and TryInit can iterate and resize it directly; the
        /// Values setter can still assign null, which IsEmpty reports as empty.
        /// </summary>
        private KeyBinding[] _values = new KeyBinding[0];

        public bool HasChanged
        {
            get { return _hasChanged; }
        }

        public bool IsEmpty
        {
            get { return _values == null ? true : _values.Length <= 0; }
        }

        public KeyBinding[] Values
        {
            get { return _values; }
            set { _values = value; }
        }

        /// <summary>
        /// A rebind is refused outright when a display-only binding in an overlapping context
        /// already holds the key; otherwise the binding takes the key and every editable binding in
        /// an overlapping context that held it is cleared to KeyCode.None. Example: A and B both in
        /// "Map", B editable with F; setting A to F leaves A=F, B=None. If B were display-only, A
        /// keeps its old key and HasChanged is not touched.
        /// </summary>
        public void Set(KeyBinding binding, KeyCode key)
        {
            try
            {
                foreach (var item in _values)
                {
                    if (item != binding && item.Key == key && item.DisplayOnly && item.IsSameContext(binding))
                    {
                        return;
                    }
                }

                SetHasChanged(true);

                binding.Key = key;

                foreach (var item in _values)
                {
                    if (item != binding && item.Key == key && !item.DisplayOnly && item.IsSameContext(binding))
                    {
                        item.Key = KeyCode.None;
                    }
                }
            }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        /// <summary>
        /// Looks a binding up by exact name and context; a stored key wins over defaultKey, and
        /// only DisplayOnly and SortOrder are refreshed. A missing binding is appended and given
        /// defaultKey through Set, so the default obeys the same clash rules and may be refused,
        /// leaving KeyCode.None. Any exception is logged and KeyCode.None returned.
        /// </summary>
        public KeyCode TryInit(string context, string name, int sortOrder, KeyCode defaultKey, bool displayOnly = false)
        {
            try
            {
                var result = _values.FirstOrDefault(o => o.Name == name && o.Context == context);

                if (result == null)
                {
                    SetHasChanged(true);

                    result = new KeyBinding()
                    {
                        Name = name,
                        Context = context,
                        DisplayOnly = displayOnly,
                        SortOrder = sortOrder
                    };

                    int length = _values.Length;
                    // Each new binding reallocates the array; the old length is read first because
                    // it is the index of the new last slot.
                    Array.Resize(ref _values, length + 1);
                    _values[length] = result;
                    
                    Set(result, defaultKey);
                }
                else
                {
                    result.DisplayOnly = displayOnly;
                    result.SortOrder = sortOrder;
                }

                return result.Key;
            }
            catch (Exception ex) { Debug.LogException(ex); }

            return KeyCode.None;
        }

        public void Clear()
        {
            SetHasChanged(true);
            _values = new KeyBinding[0];
        }

        public void SetHasChanged(bool value)
        {
            _hasChanged = value;
        }
    }

    public class SoundConfig
    {
        public SoundConfig()
        {
            Default();
        }

        public SbQualityLevel MusicVolume { get; set; }
        public SbQualityLevel AmbientVolume { get; set; }
        public SbQualityLevel UiVolume { get; set; }
        public SbQualityLevel GameVolume { get; set; }
        public SbQualityLevel ChatVolume { get; set; }

        /// <summary>
        /// These levels become 0.25, 0.5 or 1 through SbConfigManager.GetVolume, so chat defaults
        /// to a quarter volume and gameplay to full.
        /// </summary>
        public void Default()
        {
            MusicVolume = SbQualityLevel.MID;
            AmbientVolume = SbQualityLevel.MID;
            UiVolume = SbQualityLevel.MID;
            GameVolume = SbQualityLevel.MAX;
            ChatVolume = SbQualityLevel.LOW;
        }
    }

    public class QualityConfig
    {
        public QualityConfig()
        {
            Default();
        }

        public SbQualityLevel Value { get; set; }
        public bool BottleneckTriggered { get; set; }
        public bool BatterySaverMode { get; set; }
        public bool Shadows { get; set; }
        public bool CameraEffects { get; set; }
        public bool NoBloodEffects { get; set; }
        public ScreenOrientation Orientation { get; set; }
        public float CanvasScale { get; set; }
		public float PinchZoomSpeed { get; set; }

        /// <summary>
        /// Reads SbConfigManager's static platform flags: mobile defaults to MID quality with
        /// shadows and camera effects off, desktop to MAX with both on, and blood effects are
        /// turned off only on iOS.
        /// </summary>
        public void Default()
        {
			Value = SbConfigManager.IS_MOBILE ? SbQualityLevel.MID : SbQualityLevel.MAX;
			Shadows = !SbConfigManager.IS_MOBILE;
			CameraEffects = !SbConfigManager.IS_MOBILE;

			Orientation = ScreenOrientation.Landscape;
			
            NoBloodEffects = SbConfigManager.IS_iOS;
			CanvasScale = SbConfigManager.DefaultCanvasScale;
			PinchZoomSpeed = 0.4f;
        }
    }

    public class LoginConfig
    {
        public LoginConfig()
        {
            Default();
        }

        public string LastName { get; set; }
        public bool RememberPassword { get; set; }
        public int TotalLogins { get; set; }
		public bool ClosedCreateAccountPrompt { get; set; }
		public bool ViewedNewPlayerGuide { get; set; }

		public void Default()
        {
            LastName = String.Empty;
            RememberPassword = true;
        }
    }

	/// <summary>
	/// Keeps a set of string tags; Tags hands out an array copy, and assigning Tags rebuilds the
	/// set, so duplicates in the assigned array collapse to one entry.
	/// </summary>
	public class DynamicConfig
	{
		private System.Collections.Generic.HashSet<string> _hash =
			new System.Collections.Generic.HashSet<string>();

		public int Count { get { return _hash.Count; } }

		public string[] Tags
		{
			get { return _hash.ToArray(); }
			set { _hash = new System.Collections.Generic.HashSet<string>(value); }
		}

		public bool Contains(string tag)
		{
			return _hash.Contains(tag);
		}

		public bool Add(string tag)
		{
			return _hash.Add(tag);
		}

		public bool Remove(string tag)
		{
			return _hash.Remove(tag);
		}
	}

    public class ClientConfig
    {
        public ClientConfig()
        {
            Login = new LoginConfig();
            Quality = new QualityConfig();
            Sound = new SoundConfig();
            Keybinds = new KeyBindingConfig();
			Tutorial = new DynamicConfig();
			HiddenPopups = new DynamicConfig();
			FontScale = 1f;
        }

        public LoginConfig Login { get; set; }
        public QualityConfig Quality { get; set; }
        public SoundConfig Sound { get; set; }
        public KeyBindingConfig Keybinds { get; set; }
		public DynamicConfig Tutorial { get; set; }
		public DynamicConfig HiddenPopups { get; set; }
        public bool ShowDebugInfo { get; set; }
        public int LastEulaVersion { get; set; }
        public float FontScale { get; set; }
		public bool ShowPurchaseOptions { get; set; }
		public bool ShowHealthBarText { get; set; }
		public bool ShowShotClock { get; set; }
		public bool HideGuildTerritory { get; set; }
		public bool MobileFullScreen { get; set; }
		public string LastMapVersion { get; set; }
    }

    public class SbDebugInfo : MonoBehaviour
    {
        private int _fpsFrameCount;
        private float _fpsDeltaTime;
        private float _timeUnderTargetFrameRate;

        /// <summary>
        /// True once the frame rate has been low for 90 seconds of net time: time below target
        /// counts up and time at or above it counts back down.
        /// </summary>
        public bool IsBottlenecked
        {
            get { return _timeUnderTargetFrameRate >= 90f; }
        }

        public float AverageFps { get; private set; }

        public uint MemoryUsed { get; private set; }

        public uint MemoryTotal { get; private set; }

        public void ResetBottleneckTest()
        {
            _timeUnderTargetFrameRate = 0f;
        }

        private void Update()
        {
            _fpsFrameCount += 1;
            _fpsDeltaTime += Time.deltaTime;

            // Averages over windows of just over a quarter second; subtracting 0.25 instead of
            // zeroing carries the leftover time into the next window. Example: 16 frames in 0.26 s
            // give about 61.5 fps and leave 0.01 s.
            if (_fpsDeltaTime > 0.25f)
            {
                AverageFps = (_fpsFrameCount / _fpsDeltaTime);
                _fpsFrameCount = 0;
                _fpsDeltaTime -= 0.25f;
            }

            // Memory is sampled every 180 frames and converted from bytes to whole megabytes by
            // two integer divisions.
            if ((Time.frameCount % 180) == 0)
            {
                MemoryTotal = UnityEngine.Profiling.Profiler.GetTotalReservedMemory() / 1024 / 1024;
                MemoryUsed = UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory() / 1024 / 1024;
            }

            // Low means more than 10 fps under target, i.e. below 50 on desktop or below 20 on
            // mobile.
            if (AverageFps < (SbConfigManager.TargetFrameRate - 10))
            {
                _timeUnderTargetFrameRate += Time.deltaTime;
            }
            else if (_timeUnderTargetFrameRate > 0f)
            {
                _timeUnderTargetFrameRate -= Time.deltaTime;
            }
        }
    }

    public class SbIgnoreLightSettings : MonoBehaviour
    {
        // No content, just a marker
    }

    public class SbInputEventModule : SbBehaviour
    {
        public UnityEngine.EventSystems.StandaloneInputModule DesktopInput;
        public UnityEngine.EventSystems.TouchInputModule MobileInput;
        public float PixelDragThreshold = 7f;

        private Canvas _myCanvas;

        /// <summary>
        /// Only one of the two modules survives, chosen by IS_MOBILE and forced active; the one
        /// kept must be assigned, or enabling it throws.
        /// </summary>
        private void Awake()
        {
            if (SbConfigManager.IS_MOBILE)
            {
                Destroy(DesktopInput);
                MobileInput.enabled = true;
                MobileInput.forceModuleActive = true;
            }
            else
            {
                Destroy(MobileInput);
                DesktopInput.enabled = true;
                DesktopInput.forceModuleActive = true;
            }
        }

        private void Update()
        {
            // The canvas is cached once found; until then every frame searches the scene and logs
            // a warning.
            if (_myCanvas == null)
            {
                _myCanvas = FindObjectOfType<Canvas>();
            }

            if (_myCanvas == null)
            {
                Debug.LogWarning("SbInputEventModule.Update: MyCanvas is NULL!");
                return;
            }

            var eventSystem = UnityEngine.EventSystems.EventSystem.current;

            if (eventSystem == null)
            {
                Debug.LogWarning("SbInputEventModule.Update: EventSystem is NULL!");
                return;
            }

            // Recomputed every frame so the threshold tracks the canvas scale; the default 7 at a
            // scale of 1.3 gives 9.1, rounded to 9 pixels.
            eventSystem.pixelDragThreshold = Mathf.RoundToInt(
                PixelDragThreshold * _myCanvas.scaleFactor);
        }
    }
}
