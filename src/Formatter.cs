/*
 * Formats times and amounts with the invariant culture, so the output does not depend on the
 * device's culture. FormatTimeLeft adds an hours field from one hour on. GameCurrency rounds to a
 * whole number with comma grouping.
 */
using System;
using System.Globalization;
using IXBERO.Core;

namespace IXBEROEngine
{
    public class Formatter : Singleton<Formatter>
    {
        // 900 seconds are "15:00", 3725 seconds "1:02:05"; a started second counts whole.
        public static string FormatTimeLeft(double seconds)
        {
            // Ceiling makes 0.2 seconds show as 0:01, so a timer reads 0:00 only when it has
            // finished.
            TimeSpan time = TimeSpan.FromSeconds(Math.Ceiling(seconds));
            if (time.TotalHours >= 1)
            {
                return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
            }
            return string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
        }

        public string GameCurrency(decimal value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }
    }
}
