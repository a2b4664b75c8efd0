// Stand-in for the Unity engine (not the real thing): logging, application, screen, input, device and settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger
    {
        ILogHandler logHandler { get; set; }
    }

    public static class Debug
    {
        /// Where the default handler writes; the host may point it elsewhere.
        public static TextWriter HostLogOutput = Console.Out;

        class Logger : ILogger { public ILogHandler logHandler { get; set; } = new ConsoleHandler(); }

        class ConsoleHandler : ILogHandler
        {
            public void LogFormat(LogType logType, Object context, string format, params object[] args)
            {
                HostLogOutput.WriteLine((logType == LogType.Log ? "" : "[" + logType + "] ") + string.Format(format, args));
            }

            public void LogException(Exception exception, Object context) { HostLogOutput.WriteLine("[Exception] " + exception); }
        }

        public static ILogger logger { get; } = new Logger();

        static void Send(LogType type, object message) { logger.logHandler.LogFormat(type, null, "{0}", message); }
        public static void Log(object message) { Send(LogType.Log, message); }
        public static void LogWarning(object message) { Send(LogType.Warning, message); }
        public static void LogError(object message) { Send(LogType.Error, message); }
        /// <summary>
        /// The context is ignored in this stub; Unity uses it to point the console entry at that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) { Send(LogType.Log, message); }
        public static void LogWarning(object message, Object context) { Send(LogType.Warning, message); }
        public static void LogError(object message, Object context) { Send(LogType.Error, message); }
        public static void LogException(Exception exception) { logger.logHandler.LogException(exception, null); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXDashboardPlayer = 4, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        static string dataPath;

        /// A folder of the run: ./data under the current directory unless the host sets another; made on first use.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null) dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// This stub always gives fixed values; Unity reports the platform it actually runs on and
        /// whether it runs in the editor.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        /// Set once a script asked to quit; the host ends its frame loop on it.
        public static bool HostQuitRequested { get; private set; }

        public static void Quit() { HostQuitRequested = true; }
        /// The system browser would show the address: it is printed on standard output, where the screen is.
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        /// The stand-in has nothing drawn: the screenshot is a blank screen-sized picture.
        public static void CaptureScreenshot(string filename)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Only the current size is listed in this stub; Unity lists every resolution the display
        /// supports.
        /// </summary>
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = width, height = height } }; } }

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " PC"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Equals = 61,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        F1 = 282, F5 = 286, F6, F7, F8, F11 = 292, F12 = 293,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    /// The host stands in for the input devices: a key it presses is down for the next frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        /// Presses key for the next frame: GetKeyDown and GetKey are true during it.
        public static void HostPressKey(KeyCode key) { down.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Every axis name, including one that is not defined, gives 0 in this stub; Unity returns
        /// the axis input and throws for an undefined name.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }

        internal static void EndFrame() { down.Clear(); }
    }

    public enum ShadowQuality { Disable, HardOnly, All }

    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        /// <summary>
        /// The body is empty, so the quality level never changes in this stub; Unity switches to
        /// the level at that index.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }

    public static class Caching
    {
        public static int expirationDelay { get; set; } = 150 * 24 * 60 * 60;
    }

    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
        public static void DrawTexture(Rect screenRect, Texture texture) { RenderTexture.active?.Draw(screenRect, texture); }
    }

    public static class GL
    {
        internal static Rect matrix = new Rect(0, 0, 1, 1);

        /// Drawing coordinates from here on: x runs left to right, y top to bottom.
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { matrix = new Rect(left, top, right - left, bottom - top); }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { if (clearColor) RenderTexture.active?.Fill(backgroundColor); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static uint GetTotalReservedMemory() { return (uint)GC.GetGCMemoryInfo().TotalCommittedBytes; }
        public static uint GetTotalAllocatedMemory() { return (uint)GC.GetTotalMemory(false); }
    }
}
