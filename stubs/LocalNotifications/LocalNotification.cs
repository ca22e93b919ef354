// Stand-in for Assets.Plugins.LocalNotifications.LocalNotification (the device local-notification plugin, not rebuilt):
// nothing reaches a device; every call is kept in LocalNotification.Recorded, the notifications still pending are in
// LocalNotification.Scheduled (a later one with the same id replaces the earlier, a cancel removes it), and each call
// prints one line on stdout.

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.LocalNotifications
{
    public static class LocalNotification
    {
        /// <summary>One call made to the plugin.</summary>
        public sealed class Entry
        {
            /// <summary>"Send", "SendRepeating" or "Cancel".</summary>
            public string Kind { get; internal set; }
            public int Id { get; internal set; }
            /// <summary>When the notification first fires (UTC); for a cancel, when it was cancelled.</summary>
            public DateTime FireTimeUtc { get; internal set; }
            /// <summary>Time from the call to the first firing.</summary>
            public TimeSpan Delay { get; internal set; }
            /// <summary>The repeat interval of a repeating notification, else zero.</summary>
            public TimeSpan Interval { get; internal set; }
            public string Title { get; internal set; }
            public string Message { get; internal set; }
            public Color Color { get; internal set; }
            public bool Sound { get; internal set; }
            public bool Vibrate { get; internal set; }
            public bool Lights { get; internal set; }
            public string SmallIcon { get; internal set; }
            public bool ShowInForeground { get; internal set; }
        }

        /// <summary>Every call, oldest first.</summary>
        public static readonly List<Entry> Recorded = new List<Entry>();

        /// <summary>The notifications scheduled and not cancelled, in the order they were scheduled.</summary>
        public static readonly List<Entry> Scheduled = new List<Entry>();

        public static void SendNotification(int id, TimeSpan delay, string title, string message, Color bgColor,
            bool sound = true, bool vibrate = true, bool lights = true, string smallIcon = "", bool showInForeground = false)
        {
            Schedule("Send", id, DateTime.UtcNow, delay, TimeSpan.Zero, title, message, bgColor, sound, vibrate, lights, smallIcon, showInForeground);
        }

        public static void SendNotification(int id, DateTime time, string title, string message, Color bgColor,
            bool sound = true, bool vibrate = true, bool lights = true, string smallIcon = "", bool showInForeground = false)
        {
            // Times the game computes are UTC; only a time marked local is converted.
            var now = DateTime.UtcNow;
            var utc = time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
            Schedule("Send", id, now, utc - now, TimeSpan.Zero, title, message, bgColor, sound, vibrate, lights, smallIcon, showInForeground);
        }

        public static void SendRepeatingNotification(int id, TimeSpan delay, TimeSpan timeout, string title, string message, Color bgColor,
            bool sound = true, bool vibrate = true, bool lights = true, string smallIcon = "", bool showInForeground = false)
        {
            Schedule("SendRepeating", id, DateTime.UtcNow, delay, timeout, title, message, bgColor, sound, vibrate, lights, smallIcon, showInForeground);
        }

        public static void CancelNotification(int id)
        {
            var entry = new Entry { Kind = "Cancel", Id = id, FireTimeUtc = DateTime.UtcNow };
            Recorded.Add(entry);
            var removed = Scheduled.RemoveAll(e => e.Id == id);
            Console.WriteLine("LocalNotification: cancel #" + id + (removed > 0 ? "" : " (none pending)"));
        }

        private static string Seconds(TimeSpan span)
        {
            return TimeSpan.FromSeconds(Math.Round(span.TotalSeconds)).ToString("c");
        }

        internal static void ResetState()
        {
            Recorded.Clear();
            Scheduled.Clear();
        }

        private static void Schedule(string kind, int id, DateTime now, TimeSpan delay, TimeSpan interval, string title, string message,
            Color color, bool sound, bool vibrate, bool lights, string smallIcon, bool showInForeground)
        {
            var entry = new Entry
            {
                Kind = kind,
                Id = id,
                FireTimeUtc = now + delay,
                Delay = delay,
                Interval = interval,
                Title = title,
                Message = message,
                Color = color,
                Sound = sound,
                Vibrate = vibrate,
                Lights = lights,
                SmallIcon = smallIcon,
                ShowInForeground = showInForeground
            };
            Recorded.Add(entry);
            Scheduled.RemoveAll(e => e.Id == id);
            Scheduled.Add(entry);
            Console.WriteLine("LocalNotification: " + (interval > TimeSpan.Zero ? "repeat" : "send") + " #" + id + " in " + Seconds(delay)
                + (interval > TimeSpan.Zero ? " every " + Seconds(interval) : "") + " \"" + title + "\" \"" + message + "\"");
        }
    }
}
