/*
 * Runs a console demo of the NUtility.Shared helpers, one section after another. It covers loggers
 * (console with e-mail on error, file, and a size-capped line writer), fuzzy lookup and three
 * string scorers, number words and names, keys, reflection over Gear, numeric and colour helpers,
 * a set pool, and DNS. The console logger is created first and disposed only at the very end,
 * after the DNS section that is also handed it. Short sleeps between steps give earlier logging
 * and writing calls time before their output is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using NUtility.Shared;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using NUtility.Shared.Strings;

namespace Utility.Example
{
    // What NReflection compares ([NReflectionCompare]) and descends into ([NReflectionInspect]).
    public class Gear
    {
        [NReflectionCompare] public string Name { get; set; }
        [NReflectionCompare] public int Level { get; set; }
        /// <summary>
        /// Socket is a nested Gear, so a comparison can reach the inner item's Name and Level.
        /// </summary>
        [NReflectionInspect] public Gear Socket { get; set; }
    }

    public static class Program
    {
        // Usage: Utility [smtpHost] [smtpPort]   (default localhost 25)
        public static void Main(string[] args)
        {
            string smtpHost = args.Length > 0 ? args[0] : "localhost";
            // A port argument that is not a number makes int.Parse throw, and no default is used
            // in that case.
            int smtpPort = args.Length > 1 ? int.Parse(args[1]) : 25;

            Console.WriteLine("== Loggers (error e-mailed to " + smtpHost + ":" + smtpPort + ")");
            var email = new EmailSender(null, smtpHost, "thepit@localhost", smtpPort, "admin@localhost", "ThePit error");
            // The logger gets the sender, so errors it logs can go out by mail to the given host
            // and port.
            var log = new BraratorConsoleLogger(email);
            log.I("Program", "Main", "console logger up");
            log.W("Program", "Main", "a warning, not e-mailed");
            try
            {
                throw new InvalidOperationException("example failure, sent by e-mail");
            }
            catch (Exception ex)
            {
                // Logging the caught exception through E is the path the e-mail section exercises.
                log.E("Program", "Main", ex);
            }
            Thread.Sleep(300);

            // The folder is deleted first, so the listing below shows only this run's log and
            // archive files.
            string folder = Path.Combine(Path.GetTempPath(), "thepit-utility");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            var fileLog = new BraratorFileLogger(null, folder, "example.log");
            fileLog.I("Program", "Main", "file logger up");
            // The last argument is false here; the message text says this error goes to the file
            // only.
            fileLog.E("Program", "Main", "an error, to the file only", false);
            // A 1 KB archive size, so the 50th line moves the full file aside as <time>_web.log.
            var web = new WebEventWriter(new SbAsyncLineWriter(folder, "web.log", 1024));
            for (int i = 1; i <= 50; i++)
                web.Write("GET /news?page=" + i);
            Thread.Sleep(500);
            // The file logger is disposed before its file is read back.
            fileLog.Dispose();
            Console.WriteLine(File.ReadAllText(fileLog.FilePath).TrimEnd());
            foreach (string file in Directory.GetFiles(fileLog.FolderName))
                Console.WriteLine(Path.GetFileName(file) + ": " + new FileInfo(file).Length + " bytes");

            Console.WriteLine("== Fuzzy lookup");
            var lookup = new SbFuzzyStringLookup();
            string[] names = { "Long Sword", "Short Bow", "War Hammer", "Healing Potion" };
            foreach (string name in names)
                lookup.Register(name, name.Length, (input, found, state) => Console.WriteLine("callback: '" + input + "' -> '" + found + "' (" + state + " letters)"));
            foreach (string typo in new[] { "long swrod", "helaing potoin", "bow" })
            {
                string match;
                // Lookup gives false for a guess, and match may be null, which the next line
                // prints as (none).
                bool sure = lookup.Lookup(typo, out match);
                Console.WriteLine("'" + typo + "' -> " + (match ?? "(none)") + (sure ? "" : " (a guess)"));
            }
            string[] keys = { "long sword", "short bow", "war hammer", "healing potion" };
            // Each line shows GetBest's pick from the lower-case keys beside the raw Test score
            // for one pair, so the three algorithms can be compared.
            Console.WriteLine("Lev  'war hamer': " + LevStringComparison.GetBest("war hamer", keys, StringLookupSensitivity.High) + ", score " + LevStringComparison.Test("war hamer", "war hammer"));
            Console.WriteLine("Dice 'war hamer': " + DiceStringComparison.GetBest("war hamer", keys, StringLookupSensitivity.High) + ", score " + DiceStringComparison.Test("war hamer", "war hammer"));
            Console.WriteLine("Lcs  'war hamer': " + LcsStringComparison.GetBest("war hamer", keys, StringLookupSensitivity.High) + ", score " + LcsStringComparison.Test("war hamer", "war hammer"));

            Console.WriteLine("== Words and names");
            // The inputs cover zero, a teen, a round ten and a compound number.
            foreach (int n in new[] { 0, 13, 20, 42 })
                Console.WriteLine(n + " -> " + NumberToWord.Get(n));
            Console.WriteLine("GreekLetters.GetUniqueName(3, 32, 60): " + GreekLetters.GetUniqueName(3) + ", " + GreekLetters.GetUniqueName(32) + ", " + GreekLetters.GetUniqueName(60));
            Console.WriteLine("GreekLetters.GetRandomTwoWords(7): " + GreekLetters.GetRandomTwoWords(7));
            Console.WriteLine("RomanNumerals.Get(1994): " + RomanNumerals.Get(1994));

            Console.WriteLine("== Keys");
            Guid guid = Guid.NewGuid();
            string shortGuid = ShortGuid.Encode(guid);
            // Decoding the short form should print the same Guid again, showing the round trip.
            Console.WriteLine("ShortGuid " + guid + " -> " + shortGuid + " -> " + ShortGuid.Decode(shortGuid));
            Console.WriteLine("NKeyGenerator: " + NKeyGenerator.GenerateAlpha(8) + " " + NKeyGenerator.GenerateAlphaNumeric(8));

            Console.WriteLine("== NReflection");
            var a = new Gear { Name = "Long Sword", Level = 3, Socket = new Gear { Name = "Ruby", Level = 1 } };
            var b = new Gear { Name = "Long Sword", Level = 4, Socket = new Gear { Name = "Opal", Level = 1 } };
            var variance = new List<NReflectionVariance>();
            // a and b share Name and the socket's Level; they differ in Level (3 vs 4) and in the
            // socket's Name (Ruby vs Opal).
            NReflection.GetAllPropertyVariance("Gear", variance, a, b);
            foreach (NReflectionVariance v in variance)
                Console.WriteLine("differs: " + v.TypeName + " " + v.ValueA + " -> " + v.ValueB);
            var values = new List<NReflectionValue>();
            NReflection.GetAllPropertyValues("Gear", values, a);
            foreach (NReflectionValue v in values)
                Console.WriteLine("value: " + v.TypeName + " = " + v.Value);

            Console.WriteLine("== Numbers and colours");
            // The inputs include values under, at and over the 100 scale, and one negative value.
            foreach (double v in new[] { 50d, 100d, 400d, -400d })
                Console.WriteLine("DiminishingReturns.Get(" + v + ", 100) = " + DiminishingReturns.Get(v, 100).ToString("0.##"));
            SbColor orange = SbColor.GetNearestColor(250, 140, 10);
            Console.WriteLine("nearest to (250,140,10): " + orange + ", brightness " + orange.Brightness.ToString("0.00") + ", distance " + orange.GetDistance(250, 140, 10) + ", #" + SbColor.Get(9).Id + " is " + SbColor.Get(9));
            // 0.1 + 0.2 is not exactly 0.3 as a double, so the near-equality helpers show their
            // effect here.
            Console.WriteLine("NDouble: 0.1+0.2 NearEquals 0.3: " + (0.1 + 0.2).NearEquals(0.3) + ", with epsilon 1e-9: " + (0.1 + 0.2).NearEquals(0.3, 1e-9) + ", 0.0 IsNearZero: " + 0d.IsNearZero());
            var pool = new HashSetPool<int>();
            HashSet<int> set = pool.Pop();
            set.Add(1);
            set.Add(2);
            // After Recycle, the next Pop shows whether the same instance comes back and whether
            // its two items were cleared.
            pool.Recycle(set);
            HashSet<int> again = pool.Pop();
            Console.WriteLine("HashSetPool: same set back " + ReferenceEquals(set, again) + ", count " + again.Count);

            Console.WriteLine("== DNS");
            var done = new ManualResetEvent(false);
            DnsResolver.Resolve(log, "localhost", false, (host, address) =>
            {
                Console.WriteLine("DnsResolver: " + host + " -> " + address);
                done.Set();
            });
            // The wait is capped at 5000 ms, so the program continues even if the callback never
            // fires.
            done.WaitOne(5000);
            Thread.Sleep(300);
            // The console logger is disposed last because the DNS resolver was given it.
            log.Dispose();
        }
    }
}
