using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace ThePit.Tests
{
    /// <summary>
    /// The server stand-in (stubs/PitServer) as a separate process on a free port, with the lines
    /// it prints; killed when the class's tests are done.
    /// </summary>
    public class PitServerProcess : IDisposable
    {
        public readonly int Port;
        readonly Process _process;
        readonly List<string> _lines = new List<string>();

        public PitServerProcess() : this(new string[0])
        {
        }

        /// <summary>The stand-in with more options after --port and --super boss.</summary>
        protected PitServerProcess(params string[] options)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            _process = JobRunner.Start(typeof(Stubs.PitServer).Assembly.Location, new[] { "--port", Port.ToString(), "--super", "boss" }.Concat(options).ToArray());
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            Assert.True(JobRunner.WaitFor(() => HasLine("listening on 127.0.0.1:" + Port), 10), "the stand-in did not start");
        }

        public bool HasLine(string text)
        {
            lock (_lines) return _lines.Any(l => l.Contains(text));
        }

        public int LineCount
        {
            get { lock (_lines) return _lines.Count; }
        }

        public string[] LinesSince(int index)
        {
            lock (_lines) return _lines.Skip(index).ToArray();
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }

    /// <summary>
    /// What one run of the host gave: its standard output (each command echoed as "> line", and the
    /// screens) and the lines the server printed meanwhile.
    /// </summary>
    public sealed class JobRun
    {
        public string Output;
        public string[] ServerLines;

        /// <summary>
        /// Each `screen` command's print, in order.
        /// </summary>
        public string[] Screens
        {
            get
            {
                return Output.Split("-- screen").Skip(1).Select(s => s.Substring(0, s.IndexOf("\n--\n", StringComparison.Ordinal))).ToArray();
            }
        }

        public string LastScreen
        {
            get { return Screens.LastOrDefault() ?? string.Empty; }
        }

        public bool ServerGot(string text)
        {
            return ServerLines.Any(l => l.Contains(text));
        }
    }

    /// <summary>
    /// Runs one job the way a user does it: the host (host/) as a separate process against the
    /// server stand-in, fed a script of host commands (screen, type Panel.Field text,
    /// click Panel.Method [argument], key KEY, wait seconds, quit).
    /// </summary>
    public static class JobRunner
    {
        /// <summary>
        /// Runs the host with the script until it ends (120 s at most). dataDir is the folder of its
        /// saved config; a new empty one when null. Pass the same folder to two runs to share it.
        /// hostArgs are the host's other options (e.g. --steam APPID).
        /// </summary>
        public static JobRun Run(PitServerProcess server, string script, string dataDir = null, params string[] hostArgs)
        {
            return Begin(server, script, dataDir, hostArgs)(string.Empty);
        }

        /// <summary>
        /// Starts the host with the first part of a script and leaves it running (its frames go on while
        /// it waits for more input); the function returned feeds it the rest and ends the run as Run does.
        /// Runs begun side by side are clients of one server at once.
        /// </summary>
        public static Func<string, JobRun> Begin(PitServerProcess server, string script, string dataDir = null, params string[] hostArgs)
        {
            dataDir = dataDir ?? NewDataDir();
            int first = server.LineCount;
            var process = Start(typeof(ThePit.Host.Program).Assembly.Location,
                new[] { "--server", "127.0.0.1:" + server.Port, "--data", dataDir }.Concat(hostArgs).ToArray());
            var output = new StringBuilder();
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Append(e.Data).Append('\n'); };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            process.StandardInput.Write(script.Replace("\r", ""));
            process.StandardInput.Flush();
            return rest =>
            {
                process.StandardInput.Write(rest.Replace("\r", ""));
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    Assert.Fail("the host did not end: " + output);
                }
                process.WaitForExit();
                return new JobRun { Output = output.ToString(), ServerLines = server.LinesSince(first) };
            };
        }

        /// <summary>
        /// Script lines that create an account from the login panel: NewAccountPanel, the EULA
        /// accepted (a new data folder shows it), the form filled and submitted, the success popup
        /// closed. The login panel then holds the name and password.
        /// </summary>
        public static string NewAccount(string name, string password)
        {
            return "click MotdPanel.OnClick_NewAccount\n" +
                   "click EulaPanel.OnClick_Accept\n" +
                   "type NewAccountPanel.SbAccountName " + name + "\n" +
                   "type NewAccountPanel.SbPassword1 " + password + "\n" +
                   "type NewAccountPanel.SbPassword2 " + password + "\n" +
                   "type NewAccountPanel.SbEmail " + name + "@example.com\n" +
                   "click NewAccountPanel.OnClick_Submit\n" +
                   "click PopupPanel.OnClick_Okay\n";
        }

        /// <summary>
        /// Script lines that log in from the login panel.
        /// </summary>
        public static string Login(string name, string password)
        {
            return "type MotdPanel.SbAccountInput " + name + "\n" +
                   "type MotdPanel.SbPasswordInput " + password + "\n" +
                   "click MotdPanel.OnClick_Login\n";
        }

        /// <summary>
        /// Script lines that create an account with the password secret12 and log in with it.
        /// </summary>
        public static string NewAccountAndLogin(string name)
        {
            return NewAccount(name, "secret12") + Login(name, "secret12");
        }

        /// <summary>
        /// Script lines that enter a number on NumberEntryPanel and submit it.
        /// </summary>
        public static string Digits(int number)
        {
            var script = string.Empty;
            foreach (var digit in number.ToString())
                script += "click NumberEntryPanel.OnClick_" + digit + "\n";
            return script + "click NumberEntryPanel.OnClick_Submit\n";
        }

        /// <summary>
        /// Script lines of a super user's Add Money to himself, from the main menu through his own player's
        /// PlayerSuperUserPanel.
        /// </summary>
        public static string AddMoney(int silvers)
        {
            return "click MainMenuPanel.DirePanelBase_MyPlayer false\nclick PlayerInspectPanel.OnClick_SuperUserActions\n" +
                "click PlayerSuperUserPanel.OnClick_SuperAddMoney\n" + Digits(silvers) + "click PopupPanel.OnClick_Accept\n";
        }

        /// <summary>
        /// Script lines that send a squad of the starting fighters from the main menu's checkpoint list to the dungeon (or
        /// guild hall) of that name.
        /// </summary>
        public static string Squad(string checkpoint)
        {
            return "click MainMenuPanel.DirePanelBase_CreateSquad false\nclick CheckpointButton[" + checkpoint + "].OnClick\n" +
                "click FighterButton[Hero].OnClick\nclick FighterButton[Warrior].OnClick\nclick FighterButton[Archer].OnClick\n" +
                "click PopupPanel.OnClick_Accept\nwait 1\n";
        }

        public static string NewDataDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "thepit-host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        internal static Process Start(string dll, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
            };
            info.ArgumentList.Add(dll);
            foreach (var arg in args)
                info.ArgumentList.Add(arg);
            return Process.Start(info);
        }

        internal static bool WaitFor(Func<bool> condition, int seconds)
        {
            for (var until = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < until; Thread.Sleep(10))
                if (condition()) return true;
            return false;
        }
    }
}
