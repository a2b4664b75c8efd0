// The engine's part (stands in for Unity's player): starts the first scene, runs the frames about 60 times a second and
// takes the screen and input commands from standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using ThePit.Logic.Events;
using UnityEngine;

namespace ThePit.Host
{
    /// <summary>
    /// Parses the options, builds the templates and starts the first scene, then runs a loop: it
    /// takes one command from the queue, runs it and lets the client settle before taking the next.
    /// With no command waiting it runs single frames, and once input has ended it runs three more
    /// seconds and stops.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The time step of a frame in seconds; Frame sleeps away whatever part of it the frame
        /// left over, and RunFor turns seconds into frames at 60 a second.
        /// </summary>
        const float FrameTime = 1f / 60f;
        const string Usage = "usage: Host [--server HOST:PORT] [--data FOLDER] [--motd URL] [--url Field=URL]... [--steam APPID] [--product ID=NAME]... [--verbose]\n" +
            "commands (one a line on standard input): screen | type Panel[.Part].Field text | click Panel[.Part[n]|.Path[#N]].Method [argument] | key KEY | steam | wait SECONDS | quit";

        /// <summary>
        /// Filled by the reader thread and drained by the main loop, so it has to be a concurrent
        /// queue.
        /// </summary>
        static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        /// <summary>
        /// Volatile so the main loop sees the reader thread's end-of-input flag without a lock.
        /// </summary>
        static volatile bool inputEnded;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>
        /// Time.frameCount when the last GameEventArgs message arrived; RunUntilIdle waits until 10
        /// frames have passed since then.
        /// </summary>
        static int lastEventFrame;
        /// <summary>
        /// teed turns true once plain log lines are also copied to standard error, so the extra
        /// handler is added only once.
        /// </summary>
        static bool verbose, teed;

        public static int Main(string[] args)
        {
            string server = "127.0.0.1:22665", data = Path.Combine(Directory.GetCurrentDirectory(), "data"), motd = null;
            uint? steam = null;
            var products = new System.Collections.Generic.List<SbIapManager.IapProduct>();
            var urls = new System.Collections.Generic.List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                // An option that takes a value needs one after it, or it falls through to the
                // usage message and exit code 2. --url is accepted only when its name ends in Url
                // and is a public field of SbConfigManager.
                if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--motd" && i + 1 < args.Length) motd = args[++i];
                else if (args[i] == "--url" && i + 1 < args.Length && args[i + 1].Split('=')[0].EndsWith("Url") && typeof(SbConfigManager).GetField(args[i + 1].Split('=')[0]) != null) urls.Add(args[++i]);
                else if (args[i] == "--steam" && i + 1 < args.Length) steam = uint.Parse(args[++i]);
                else if (args[i] == "--product" && i + 1 < args.Length)
                {
                    var p = args[++i];
                    // Id is the text before the first '=' and Name is the text after it, so
                    // "gold=Gold Pack" gives Id "gold" and Name "Gold Pack". Without an '=', both
                    // are the whole argument.
                    products.Add(new SbIapManager.IapProduct { Id = p.Split('=')[0], Name = p.Substring(p.IndexOf('=') + 1) });
                }
                else if (args[i] == "--verbose") verbose = true;
                else
                {
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
            }
            int colon = server.LastIndexOf(':');
            int port;
            if (colon <= 0 || !int.TryParse(server.Substring(colon + 1), out port))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            // Engine log lines go to standard error: errors always, everything with --verbose.
            Debug.HostLogOutput = Console.Error;
            // The first handler has no inner handler, so the lines it shows go only to standard
            // error.
            Debug.logger.logHandler = new HostLog(null, t => verbose || t == LogType.Error || t == LogType.Exception || t == LogType.Assert);
            Application.persistentDataPath = Path.GetFullPath(data);

            // Must run before any Manager<T> call and before Prefabs.Start, because both read the
            // Managers array that Build fills.
            Prefabs.Build(server.Substring(0, colon), port, motd);
            Prefabs.Manager<SbIapManager>().Products = products.ToArray();
            // SbConfigManager's addresses (EulaUrl, WikiUrl, ...), prefab values.
            foreach (var url in urls)
                typeof(SbConfigManager).GetField(url.Split('=')[0]).SetValue(Prefabs.Manager<SbConfigManager>(), url.Substring(url.IndexOf('=') + 1));
            if (steam != null) SteamDistribution.Build(steam.Value);
            Prefabs.Start();
            MessageManager.Subscribe<GameEventArgs>(lines, e => lastEventFrame = Time.frameCount);

            // A background thread, so a blocking ReadLine never stalls the frames and never keeps
            // the process alive.
            new Thread(() =>
            {
                for (var line = Console.In.ReadLine(); line != null; line = Console.In.ReadLine()) lines.Enqueue(line);
                inputEnded = true;
            }) { IsBackground = true }.Start();

            // Lets startup settle before the first command runs.
            RunUntilIdle();
            while (!Application.HostQuitRequested)
            {
                string line;
                if (lines.TryDequeue(out line))
                {
                    // Every command is followed by RunUntilIdle, so its effects are finished
                    // before the next line is read.
                    if (!Execute(line)) break;
                    RunUntilIdle();
                }
                else if (inputEnded)
                {
                    // 3 seconds is 180 frames, enough for the last command's output to finish
                    // before the loop stops.
                    RunFor(3f);
                    break;
                }
                else Frame();
            }

            // Quitting destroys the objects, as the player does: the client manager disconnects.
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray())
                UnityEngine.Object.DestroyImmediate(root.gameObject);
            Console.Out.Flush();
            Environment.Exit(0);
            return 0;
        }

        /// <summary>Runs one command line; false on quit.</summary>
        static bool Execute(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            // The echo marks which command each piece of output that follows belongs to.
            Console.WriteLine("> " + line);
            var parts = Split(line);
            try
            {
                // parts[0] always exists, because Split always adds the remainder as a last
                // element.
                switch (parts[0])
                {
                    case "quit": return false;
                    case "screen": Devices.Screen(); break;
                    case "type": Devices.Type(Part(parts, 1), parts.Length > 2 ? parts[2] : string.Empty); break;
                    case "click": Devices.Click(Part(parts, 1), parts.Length > 2 ? parts[2] : null); break;
                    case "key": Devices.Key(Part(parts, 1)); break;
                    case "steam": SteamDistribution.Answer(); break;
                    // Parsed with the invariant culture so "0.5" reads the same everywhere; it
                    // becomes 30 frames.
                    case "wait": RunFor(float.Parse(Part(parts, 1), System.Globalization.CultureInfo.InvariantCulture)); break;
                    default: throw new ArgumentException("unknown command " + parts[0] + "\n" + Usage);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                Console.WriteLine("error: " + e.Message);
            }
            Console.Out.Flush();
            return true;
        }

        /// <summary>The command, its target and the rest; a target's [text] may hold spaces (Class[some text].Method).</summary>
        static string[] Split(string line)
        {
            var parts = new System.Collections.Generic.List<string>();
            int start = 0, depth = 0;
            // Splits at no more than two spaces outside brackets, giving command, target and rest.
            // "click Foo[Ok now].Bar x y" becomes "click", "Foo[Ok now].Bar" and "x y".
            for (int i = 0; i < line.Length && parts.Count < 2; i++)
            {
                if (line[i] == '[') depth++;
                else if (line[i] == ']') depth--;
                else if (line[i] == ' ' && depth == 0)
                {
                    parts.Add(line.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(line.Substring(start));
            return parts.ToArray();
        }

        static string Part(string[] parts, int i)
        {
            // Execute catches this ArgumentException and prints it as an error line.
            if (parts.Length <= i) throw new ArgumentException("missing argument\n" + Usage);
            return parts[i];
        }

        /// <summary>One frame, then a sleep for the rest of its sixtieth of a second.</summary>
        static void Frame()
        {
            var start = clock.Elapsed.TotalSeconds;
            UnityEngine.Engine.RunFrame(FrameTime);
            // SbLogManager.Instance exists only after its manager has woken in a frame, so the
            // check runs every frame until teed is set. The new HostLog passes every line on to
            // the handler that was in place.
            if (verbose && !teed && SbLogManager.Instance != null)
            {
                // SbLogManager's handler keeps plain log lines in memory only: show them too.
                teed = true;
                Debug.logger.logHandler = new HostLog(Debug.logger.logHandler, t => t == LogType.Log || t == LogType.Warning);
            }
            // Sleeps only when the frame took less than 1/60 s; slow frames run back to back and
            // the lost time is never made up.
            var rest = FrameTime - (clock.Elapsed.TotalSeconds - start);
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }

        static void RunFor(float seconds)
        {
            // The cast truncates: 0.01 s gives 0 frames and 1.51 s gives 90.
            for (int frames = (int)(seconds * 60); frames > 0 && !Application.HostQuitRequested; frames--) Frame();
        }

        /// <summary>
        /// Frames until the client is idle, so that piped scripts are deterministic: at least a third of a second, then
        /// until no login, scene load or mode change is pending, the battle scene has played the events it got (its
        /// fighters' moves, attacks and floating-text pauses) and no game event came for 10 frames (20 s at most).
        /// </summary>
        static void RunUntilIdle()
        {
            // At most 1200 frames, which is 20 s at 60 a second; the earliest return is after the
            // 21st frame (frame 20).
            for (int frame = 0; frame < 20 * 60 && !Application.HostQuitRequested; frame++)
            {
                Frame();
                if (frame >= 20 && !Busy() && Time.frameCount - lastEventFrame >= 10) return;
            }
        }

        static bool Busy()
        {
            // && binds tighter than ||, so the battle checks, the queued events and the fighters
            // still unable to run theirs, apply only while a DireBattleManager exists. A missing
            // ClientManager or PanelManager counts as busy, because startup has not finished.
            return ClientManager.Instance == null || PanelManager.Instance == null || ClientManager.IsConnecting
                || UiManager.IsLoadPending || UiManager.IsModeChangePending || DireBattleManager.Instance != null
                && (((System.Collections.ICollection)BattleEvents.GetValue(DireBattleManager.Instance)).Count > 0
                    || DireBattleManager.GetAllFighterControllers().Any(f => !f.SkipEvents && !f.CanExecuteEvents));
        }

        // DireBattleManager's queue of the battle events it has yet to play.
        static readonly System.Reflection.FieldInfo BattleEvents =
            typeof(DireBattleManager).GetField("_events", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        /// <summary>Writes the log lines it is asked to show to standard error and hands every line on.</summary>
        sealed class HostLog : ILogHandler
        {
            /// <summary>
            /// The next handler in the chain; it is null for the handler that Main installs first.
            /// </summary>
            readonly ILogHandler inner;
            readonly Func<LogType, bool> show;

            public HostLog(ILogHandler inner, Func<LogType, bool> show)
            {
                this.inner = inner;
                this.show = show;
            }

            public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
            {
                // Lines at Log level print without a prefix; others are prefixed, for example
                // "[Warning] ".
                if (show(logType)) Console.Error.WriteLine((logType == LogType.Log ? "" : "[" + logType + "] ") + string.Format(format, args));
                if (inner != null) inner.LogFormat(logType, context, format, args);
            }

            public void LogException(Exception exception, UnityEngine.Object context)
            {
                // An exception prints here only when there is no inner handler; otherwise it is
                // left entirely to that handler.
                if (inner != null) inner.LogException(exception, context);
                else Console.Error.WriteLine("[Exception] " + exception);
            }
        }
    }
}
