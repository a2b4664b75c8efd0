/*
 * Serves as the client's singleton settings hub: static platform flags and inspector fields
 * describe the build, and static getters route through Instance to a ClientConfig loaded lazily
 * from config.xml in the persistent data folder and written only when Save is called.
 * OnManagerAwake must run before any load or save, since it builds the file paths and device
 * strings. A second small file keeps the last password encoded with NXor, and every file access
 * shares one lock. ApplyQualitySettings pushes stored quality choices into Unity's quality,
 * terrain, lighting and camera settings, and ShowUrl normalises and throttles opening links.
 */
using System;
using System.IO;
using System.Linq;
using Brarator;
using NUtility.Shared;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Brarator.Unity
{
    public class SbConfigManager : SbManager<SbConfigManager>
    {
        #region Publics
		public readonly static bool IS_WINDOWS = true;
		public readonly static bool IS_MOBILE;
        public readonly static bool IS_DESKTOP = true;
        public readonly static bool IS_UNITY_EDITOR;
        public readonly static bool IS_OSX;
        public readonly static bool IS_LINUX;
        public readonly static bool IS_iOS;
        public readonly static bool IS_ANDROID;

        public bool IsSteamDeployment;
        public bool IsOpenApk;
        public uint SteamApplicationId;
        public string ClientVersion = "1.0.0";
        public string TestServerIp;
		public string LiveServerIp;
        public string MotdUrl;
        public string EulaUrl;
        public string GameCreditsUrl;
        public string WikiUrl;
        public string ForumsUrl;
        public string ContactUsUrl;
        public string ArmoryUrl;
		public int TestServerPort = 22665;
		public string EditorOnlyServerIp = "127.0.0.1";
		public int EditorOnlyPort = 22665;
		public int LiveServerPort = 22665;
		#endregion
		
        #region Not Saved
        public static string DeviceId
        {
            get;
            private set;
        }

        public static string DeviceInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Prefixes the distribution channel when one applies, e.g. a Steam build on Windows with
        /// ClientVersion 1.0.0 gives "Steam Windows v1.0.0"; throws when there is no Instance.
        /// </summary>
        public static string ClientVersionIdentity
        {
            get
            {
                if (Instance == null) throw new NullReferenceException("SbConfigManager.Instance is null");

                if (IsSteamDistribution)
                {
                    return String.Concat("Steam ", PlatformName, " v", Instance.ClientVersion);
                }
                else if (IsGooglePlayDistribution)
                {
                    return String.Concat("GooglePlay ", PlatformName, " v", Instance.ClientVersion);
                }
                else
                {
                    return String.Concat(PlatformName, " v", Instance.ClientVersion);
                }
            }
        }

        /// <summary>
        /// IS_iOS alone is enough here, whatever the distribution checks say.
        /// </summary>
        public static bool UseInAppPurchases
        {
            get { return IsSteamDistribution || IsGooglePlayDistribution || IS_iOS; }
        }

        public static bool IsSteamDistribution
        {
            get
            {
                if (Instance == null) throw new NullReferenceException("SbConfigManager.Instance is null");

                // 2016-08-09 Confirmed - Not using Steam on Android or iOS
                return SbConfigManager.IS_DESKTOP && Instance.IsSteamDeployment;
            }
        }

        /// <summary>
        /// True on Android unless the IsOpenApk inspector flag is set; like the Steam check it
        /// throws without an Instance.
        /// </summary>
        public static bool IsGooglePlayDistribution
        {
            get
            {
                if (Instance == null) throw new NullReferenceException("SbConfigManager.Instance is null");

                // 2016-08-10 Confirmed - On Android Google Play will be used, but not a Steam APK
                return SbConfigManager.IS_ANDROID && !Instance.IsOpenApk;
            }
        }

		/// <summary>
		/// Also the baseline SbDebugInfo uses for its bottleneck test.
		/// </summary>
		public static int TargetFrameRate
		{
			get { return IS_MOBILE ? 30 : 60; }
		}

		public static float DefaultCanvasScale
		{
			get { return IS_MOBILE ? 1f : 1.3f; }
		}

        /// <summary>
        /// The editor always reports Windows, whatever the host; platforms not listed fall back to
        /// the enum's name.
        /// </summary>
        public static string PlatformName
        {
            get
            {
                if (IS_UNITY_EDITOR)
                {
                    return "Windows";
                }

                switch (Application.platform)
                {
                    case RuntimePlatform.Android: return "Android";
                    case RuntimePlatform.IPhonePlayer: return "iOS";
                    case RuntimePlatform.WebGLPlayer: return "WebGL";
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor: return "Windows";
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.OSXDashboardPlayer: return "OSX";
                    case RuntimePlatform.LinuxPlayer:
                    case RuntimePlatform.LinuxEditor: return "Linux";
                    default: return Application.platform.ToString();
                }
            }
        }

        /// <summary>
        /// Returns 0 instead of throwing when no Instance exists.
        /// </summary>
        public static uint SteamAppId
        {
            get { return Instance == null ? 0 : Instance.SteamApplicationId; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The config and password paths stay null until this runs, so loading or saving earlier
        /// fails. DeviceInfo reads ClientVersionIdentity, which throws if Instance is not yet set.
        /// </summary>
        protected override void OnManagerAwake()
        {
            DeviceId = SystemInfo.deviceUniqueIdentifier;
            DeviceInfo = ClientVersionIdentity + " " + SystemInfo.deviceModel + " " + SystemInfo.deviceType + " " + SystemInfo.deviceName + " " + SystemInfo.operatingSystem + " " + SystemInfo.graphicsDeviceName;
            _configPath = Path.Combine(Application.persistentDataPath, _configFileName);
            _lpPath = Path.Combine(Application.persistentDataPath, _lpFileName);
        }

        protected override void OnManagerStart()
        {
            try
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                Caching.expirationDelay = 60 * 60 * 24 * 15; // 15 days
            }
            catch (Exception ex) { Debug.LogError(ex); }
        }

        protected override void OnManagerDestroy()
        {
        }

        protected override void OnManagerUpdate()
        {
        }
        #endregion
        
        #region Instance Client Config
        /// <summary>
        /// Loads once and caches: the first call stores defaults, then replaces them with the
        /// deserialized file if it exists and is non-empty; later calls return the same object.
        /// Only IOException is caught, so other read or XML errors propagate to the caller and
        /// leave the default object cached for later calls.
        /// </summary>
        private ClientConfig InternalGetConfig()
        {
            lock (_saveLock)
            {
                if (_config != null)
                {
                    return _config;
                }

                _config = new ClientConfig();

                try
                {
                    Debug.Log("Loading config file: " + _configPath);
                    if (File.Exists(_configPath))
                    {
                        var logger = SbLogManager.GetLogger();
                        var xml = NFileHelper.TryReadAllText(logger, _configPath);
                        
                        if (!String.IsNullOrEmpty(xml))
                        {
                            _config = XmlHelper.LoadFromXml<ClientConfig>(xml);
                        }
                    }
                }
                catch (IOException ex) { Debug.LogError(ex); }

                return _config;
            }
        }

        /// <summary>
        /// Writes the cached object as XML to the config path; if nothing has been loaded yet it
        /// only logs an error.
        /// </summary>
        private void InternalSave()
        {
            lock (_saveLock)
            {
                try
                {
                    if (_config != null)
                    {
                        Debug.Log("Saving config...");
                        var logger = SbLogManager.GetLogger();
                        XmlHelper.SaveToFile(logger, _config, true, _configPath, false);
                    }
                    else
                    {
                        Debug.LogError("Tried to save config but it was NULL!");
                    }
                }
                catch (Exception ex) { Debug.LogError(ex); }
            }
        }

        public static void Save()
        {
            // This will not be done automatically to reduce disk usage
            if (Instance != null)
            {
                Instance.InternalSave();
            }
        }
        #endregion

        #region Instance Last Password
        /// <summary>
        /// A non-empty value is encoded with NXor.Begin and written to the lp file; null or empty
        /// deletes the file instead. An IOException while writing also publishes
        /// OutOfDiskSpaceEventArgs. The two numeric arguments must match the ones passed to
        /// NXor.End below, or the stored value cannot be read back.
        /// </summary>
        private void InternalSaveLastPassword(string lp)
        {
            lock (_saveLock)
            {
                try
                {
                    var logger = SbLogManager.GetLogger();

                    if (!String.IsNullOrEmpty(lp))
                    {
                        byte[] encoded = NXor.Begin(lp, 24, 30);

                        try { NFileHelper.TrySaveFile(logger, _lpPath, encoded, false); }
						catch (IOException ex)
						{
							Debug.LogException(ex);
							MessageManager.Publish(new OutOfDiskSpaceEventArgs());
						}
                        catch (Exception ex) { Debug.LogException(ex); }
                    }
                    else
                    {
                        NFileHelper.TryDeleteFile(logger, _lpPath, false);
                    }
                }
                catch (Exception ex) { Debug.LogError(ex); }
            }
        }

        /// <summary>
        /// Returns String.Empty both when the file is missing and when reading or decoding fails,
        /// so callers cannot tell the two apart.
        /// </summary>
        private string InternalGetLastPassword()
        {
            lock (_saveLock)
            {
                try
                {
                    if (File.Exists(_lpPath))
                    {
                        byte[] fileData = File.ReadAllBytes(_lpPath);
                        return NXor.End(fileData, 24, 30);
                    }
                }
                catch (Exception ex) { Debug.LogError(ex); }

                return String.Empty;
            }
        }
        #endregion

        public static void SaveLastPassword(string pw)
        {
            if (Instance != null)
            {
                Instance.InternalSaveLastPassword(pw);
            }
        }

        public static string GetLastPassword()
        {
            return Instance == null ? String.Empty : Instance.InternalGetLastPassword();
        }

        /// <summary>
        /// Flips and saves RememberPassword and deletes the stored password once it becomes false;
        /// with no Instance the login config is null and this throws.
        /// </summary>
        public static bool ToggleRememberPassword()
        {
            var login = GetLoginConfig();
            login.RememberPassword = !login.RememberPassword;
            Save();

            if (!login.RememberPassword)
            {
                SaveLastPassword(null);
            }

            return login.RememberPassword;
        }

        public static int GetTotalLogins()
        {
            var loginConfig = GetLoginConfig();

            return loginConfig == null
                ? 0
                : loginConfig.TotalLogins;
        }

        /// <summary>
        /// Dispatches to the per-channel getters; any value outside the five SbAudioVolumeType
        /// members throws EnumValueException.
        /// </summary>
        public static float GetVolume(SbAudioVolumeType type)
        {
            switch (type)
            {
                case SbAudioVolumeType.Gameplay: return GetGameVolume();
                case SbAudioVolumeType.Ambient: return GetAmbientVolume();
                case SbAudioVolumeType.Music: return GetMusicVolume();
                case SbAudioVolumeType.UI: return GetUiVolume();
                case SbAudioVolumeType.Chat: return GetChatVolume();
            }

            throw new EnumValueException();
        }

        /// <summary>
        /// Each channel getter returns -1 when no config is available, the same value the level
        /// mapping gives for OFF.
        /// </summary>
        public static float GetChatVolume()
        {
            var sound = GetSound();

            return (sound == null) ? -1f : GetVolume(sound.ChatVolume);
        }

        public static float GetUiVolume()
        {
            var sound = GetSound();

            return (sound == null) ? -1f : GetVolume(sound.UiVolume);
        }

        public static float GetGameVolume()
        {
            var sound = GetSound();

            return (sound == null) ? -1f : GetVolume(sound.GameVolume);
        }

        public static float GetAmbientVolume()
        {
            var sound = GetSound();

            // Ambient is scaled down further, e.g. MID gives 0.5 × 0.75 = 0.375.
            return (sound == null) ? -1f : GetVolume(sound.AmbientVolume) * 0.75f;
        }

        public static float GetMusicVolume()
        {
            var sound = GetSound();

            return (sound == null) ? -1f : GetVolume(sound.MusicVolume);
        }

        public static float GetCanvasScale()
        {
            QualityConfig quality = GetQuality();

            return quality == null
                ? DefaultCanvasScale
                : quality.CanvasScale;
        }

        /// <summary>
        /// OFF and any unlisted value fall through to -1.
        /// </summary>
        private static float GetVolume(SbQualityLevel value)
        {
            switch (value)
            {
                case SbQualityLevel.LOW: return 0.25f;
                case SbQualityLevel.MID: return 0.5f;
                case SbQualityLevel.MAX: return 1f;
            }

            return -1f;
        }

        public static KeyBindingConfig GetKeybinds()
        {
            ClientConfig config = GetConfig();

            return config == null
                  ? null
                  : config.Keybinds;
        }

        public static LoginConfig GetLoginConfig()
        {
            var config = GetConfig();
            return (config == null) ? null : config.Login;
        }

		public static DynamicConfig GetTutorialConfig()
		{
			var config = GetConfig();
			return (config == null) ? null : config.Tutorial;
		}

        public static float GetFontScale()
        {
            var config = GetConfig();

            return config == null
                  ? 1f
                  : config.FontScale;
        }

        /// <summary>
        /// Every static config getter funnels through here, so each returns null or a fallback when
        /// no Instance exists, and the first call triggers the file load.
        /// </summary>
        public static ClientConfig GetConfig()
        {
            return (Instance != null) ? Instance.InternalGetConfig() : null;
        }

        public static QualityConfig GetQuality()
        {
            var config = GetConfig();

            return (config == null)
                  ? null
                  : config.Quality;
        }

        public static SoundConfig GetSound()
        {
            var config = GetConfig();

            return (config == null)
                  ? null
                  : config.Sound;
        }

        /// <summary>
        /// Throws when no config is available. iOS always auto-rotates while other platforms use
        /// the stored orientation, then quality, terrain, lighting and camera settings are applied
        /// in that order.
        /// </summary>
        public static void ApplyQualitySettings()
        {
            QualityConfig quality = GetQuality();

            if (quality == null) throw new Exception("SbConfigManager.GetQuality() returned null");
            
            if (!IS_iOS)
            {
                Screen.orientation = quality.Orientation;
            }
            else
            {
                Screen.orientation = ScreenOrientation.AutoRotation;
            }

            ApplyQualitySettings(quality);
            ApplyTerrainSettings(quality);
            ApplyLightingSettings(quality);
            ApplyCameraEffectSettings(quality);
        }

        private static void ApplyQualitySettings(QualityConfig quality)
        {
            try
            {
                Application.targetFrameRate = TargetFrameRate;

                var index = GetQualityIndex(quality.Value);

                // SetQualityLevel runs only when the index changes; _lastQualityIndex starts at
                // int.MinValue so the first call always applies, and the true argument applies the
                // level's expensive changes too.
                if (_lastQualityIndex != index)
                {
                    _lastQualityIndex = index;
                    QualitySettings.SetQualityLevel(index, true);
                }
            }
            catch (Exception ex) { Debug.LogError(ex); }
        }

        private static void ApplyTerrainSettings(QualityConfig quality)
        {
            try
            {
                Terrain[] terrains = SbBehaviour.GetAllInScene<Terrain>(true).ToArray();

                for (int i = 0; i < terrains.Length; ++i)
                {
                    var terrain = terrains[i];

                    // Mobile strips detail objects and billboards and uses a coarse heightmap
                    // error of 60 at MAX or 200 below it; desktop uses fixed full-detail values
                    // whatever the quality level.
                    if (IS_MOBILE)
                    {
                        terrain.detailObjectDensity = 0f;
                        terrain.treeBillboardDistance = 0f;
                        terrain.treeMaximumFullLODCount = 0;
                        terrain.treeCrossFadeLength = 20f;
                        terrain.basemapDistance = 50f;
                        terrain.heightmapPixelError = quality.Value >= SbQualityLevel.MAX ? 60 : 200;
                    }
                    else
                    {
                        terrain.detailObjectDensity = 1f;
                        terrain.treeBillboardDistance = 100f;
                        terrain.treeMaximumFullLODCount = 20;
                        terrain.treeCrossFadeLength = 50f;
                        terrain.basemapDistance = 500f;
                        terrain.heightmapPixelError = 0f;
                    }
                }
            }
            catch (Exception ex) { Debug.LogError(ex); }
        }

        private static void ApplyLightingSettings(QualityConfig quality)
        {
            // Set outside the try, so an exception here reaches the caller of
            // ApplyQualitySettings.
            QualitySettings.shadows = quality.Shadows ? ShadowQuality.All : ShadowQuality.Disable;

            try
            {
                Light[] lights = SbBehaviour.GetAllInScene<Light>(true).ToArray();

                for (int i = 0; i < lights.Length; ++i)
                {
                    var light = lights[i];

                    // Lights carrying SbIgnoreLightSettings are left untouched; others get soft
                    // shadows only when Shadows is on, and directional ones also get fixed
                    // strength and bias.
                    if (light.gameObject.GetComponent<SbIgnoreLightSettings>() == null)
                    {
                        if (light.type == LightType.Directional)
                        {
                            light.shadowStrength = 0.8f;
                            light.shadowBias = 0.05f;
                        }

                        light.shadows = quality.Shadows ? LightShadows.Soft : LightShadows.None;
                    }
                }
            }
            catch (Exception ex) { Debug.LogError(ex); }
        }

        private static void ApplyCameraEffectSettings(QualityConfig quality)
        {
            try
            {
                Camera[] cameras = SbBehaviour.GetAllInScene<Camera>(true).ToArray();

                for (int i = 0; i < cameras.Length; ++i)
                {
                    var camera = cameras[i];
                    var unityEdge = camera.GetComponent<EdgeDetection>();

                    if (unityEdge != null)
                    {
                        unityEdge.enabled = quality.CameraEffects;
                    }

                    var spellEdge = camera.GetComponent<SbEdgeDetection>();

                    if (spellEdge != null)
                    {
                        // SbEdgeDetection stays off on mobile even with CameraEffects on, while
                        // Unity's EdgeDetection follows CameraEffects alone.
                        spellEdge.enabled = !IS_MOBILE && quality.CameraEffects;
                    }
                }
            }
            catch (Exception ex) { Debug.LogError(ex); }
        }

        /// <summary>
        /// Mobile and desktop use separate index ranges, 0 to 3 and 4 to 7, in OFF to MAX order;
        /// e.g. MID on desktop selects quality level 6.
        /// </summary>
        private static int GetQualityIndex(SbQualityLevel level)
        {
            switch (level)
            {
                case SbQualityLevel.OFF: return IS_MOBILE ? 0 : 4;
                case SbQualityLevel.LOW: return IS_MOBILE ? 1 : 5;
                case SbQualityLevel.MID: return IS_MOBILE ? 2 : 6;
                case SbQualityLevel.MAX: return IS_MOBILE ? 3 : 7;
            }

            throw new EnumValueException();
        }

        private static float _nextOpenExternalUrlTime;

        /// <summary>
        /// Calls within two seconds of the last accepted one are dropped, so repeated clicks open a
        /// link only once.
        /// </summary>
        private static void OpenExternalUrl(string url)
        {
            if (Time.time < _nextOpenExternalUrlTime)
            {
                return;
            }

            _nextOpenExternalUrlTime = Time.time + 2f;

            try { Application.OpenURL(url); }
            catch (Exception ex) { Debug.LogError(ex); }
        }

        public static void ShowUrl(string url)
        {
            url = url.ToLower().Trim();
            while (url.Contains("https://https://")) url = url.Replace("https://https://", "https://");
            while (url.Contains("http://http://")) url = url.Replace("http://http://", "http://");
            while (url.Contains("https://http://")) url = url.Replace("https://http://", "https://");
            while (url.Contains("http://https://")) url = url.Replace("http://https://", "http://");
            
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                url = "https://" + url;
            }

            OpenExternalUrl(url);
        }


        #region Editor Fields
        private string _configPath;
        private string _lpPath;
        /// <summary>
        /// Null until the first GetConfig call loads or creates it.
        /// </summary>
        private ClientConfig _config;
        private const string _configFileName = "config.xml";
        private const string _lpFileName = "lp";
        /// <summary>
        /// Shared by config load and save and by both password methods, so none of these file
        /// operations overlap.
        /// </summary>
        private readonly object _saveLock = new object();
        private static int _lastQualityIndex = int.MinValue;
		#endregion
    }
}
