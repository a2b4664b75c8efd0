/*
 * Formats times as strings with a fixed set of patterns, converting each time to local time first.
 * The custom patterns take month names and the AM/PM designator from the current culture.
 * FileNameTimeFormat produces 14 digits from year down to second, so names sort as text in
 * local-time order.
 */
using System;

namespace NUtility.Shared
{
    public static class TimeHelper
    {
        public const string LogTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        public const string ClockTimeFormat = "H:mm:ss";
        public const string DisplayTimeFormat = "MM/dd/yy hh:mm:ss tt";
        public const string LongDisplayTimeFormat = "MMMM dd, yyyy at hh:mm tt";
        public const string FileNameTimeFormat = "yyyyMMddHHmmss";

        /// <summary>
        /// DateTime.Now is already local, so ToLocalTime leaves it unchanged.
        /// </summary>
        public static string Now
        {
            get
            {
                var now = DateTime.Now;
                return now.ToLocalTime().ToString(LogTimeFormat);
            }
        }

        /// <summary>
        /// The ticks are taken as UTC before being converted to local time.
        /// </summary>
        public static string GetDisplayTime(long utcTicks)
        {
            return (new DateTime(utcTicks, DateTimeKind.Utc)).ToLocalTime().ToString(DisplayTimeFormat);
        }

        public static string GetFileNameTime(long utcTicks)
        {
            return (new DateTime(utcTicks, DateTimeKind.Utc)).ToLocalTime().ToString(FileNameTimeFormat);
        }

        /// <summary>
        /// ToLocalTime treats a DateTime of Unspecified kind as UTC and leaves one of Local kind as
        /// it is, so callers should pass UTC or Unspecified values.
        /// </summary>
        public static string GetDisplayTime(DateTime timeUtc)
        {
            return timeUtc.ToLocalTime().ToString(DisplayTimeFormat);
        }

        public static string GetLongDisplayTime(DateTime timeUtc)
        {
            // Uses the culture's standard "f" pattern, which is a long date followed by a short
            // time.
            return timeUtc.ToLocalTime().ToString("f");
        }

        public static string GetFileNameTime()
        {
            // Passes DateTime.UtcNow, so the result is the current local time in the file-name
            // pattern.
            return GetFileNameTime(DateTime.UtcNow);
        }

        public static string GetFileNameTime(DateTime timeUtc)
        {
            return timeUtc.ToLocalTime().ToString(FileNameTimeFormat);
        }
    }
}
