/*
 * Converts between user-typed durations and a number of hours. TransformFromText returns a success
 * flag and the hours, trying three patterns in turn on normalized text: minutes only ("90m"),
 * hours and/or minutes with optional h and m suffixes ("2h30m", "1.5"), and hours:minutes
 * ("1:30"). Every failure yields (false, 0). TransformToText formats hours as "Xh Ym", which the
 * parser reads back because it drops spaces.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace JalviLor.Utils;

internal class HumanTimeHelper
{
    /// <summary>
    /// Konverze z textu na hodiny
    /// </summary>
    /// <param name="inputText"></param>
    /// <returns></returns>
    public static (bool, double) TransformFromText(string inputText)
    {
        try
        {
            // Empty or null input counts as a valid zero.
            if (string.IsNullOrEmpty(inputText))
            {
                return (true, 0);
            }

            // After this, commas are decimal points and no whitespace remains, so "1,5 h" becomes
            // "1.5h"; input of only spaces becomes empty and later matches the second pattern as 0
            // hours.
            var t = inputText.Replace(',', '.').Replace(" ", "").ToLower();

            // "xm"
            var regexMinutesOnly = new Regex(@"^(?<m>[\d\.]+\s*m)$");

            // XhYm"
            var regexHoursMinutes = new Regex(@"^(?<h>[\d\.]+\s*h?)?\s*(?<m>[\d\.]+\s*m?)?$");

            // "x:y"
            var regexHoursMinutes2 = new Regex(@"^(?<h>[\d\.]+\s*?)?\s*:\s*(?<m>[\d\.]+\s*?)?$");

            var result = regexMinutesOnly.Match(t);

            if (result.Success)
            {
                // minuty
                var mn = result.Groups["m"].Value;

                if (double.TryParse(mn.Replace("m", ""), NumberStyles.Any, CultureInfo.InvariantCulture, out var dmn))
                {
                    return (true, dmn / 60);
                }

                return (false, 0);
            }

            // A bare number fills the optional hours group first, so "2" is 2 hours, not 2
            // minutes; "2h30" gives 2 + 30/60 = 2.5.
            result = regexHoursMinutes.Match(t);

            if (result.Success)
            {
                // hodiny
                var h = result.Groups["h"].Value.Replace("h", "");

                // minuty
                var mn = result.Groups["m"].Value.Replace("m", "");

                double hours = 0;

                if (string.IsNullOrEmpty(h) == false)
                {
                    // The regex allows several dots, so "1.2.3" matches the pattern but fails
                    // here, and the whole input is rejected.
                    if (double.TryParse(h, NumberStyles.Any, CultureInfo.InvariantCulture, out var dh))
                    {
                        hours += dh;
                    }
                    else
                    {
                        return (false, 0);
                    }
                }

                if (string.IsNullOrEmpty(mn) == false)
                {
                    if (double.TryParse(mn, NumberStyles.Any, CultureInfo.InvariantCulture, out var dmn))
                    {
                        hours += dmn / 60;
                    }
                    else
                    {
                        return (false, 0);
                    }
                }

                return (true, hours);
            }

            // Either side of the colon may be empty: "1:" is 1 hour and ":45" is 0.75.
            result = regexHoursMinutes2.Match(t);

            if (result.Success)
            {
                // hodiny
                var h = result.Groups["h"].Value;

                // minuty
                var mn = result.Groups["m"].Value;

                double hours = 0;

                if (string.IsNullOrEmpty(h) == false)
                {
                    if (double.TryParse(h, NumberStyles.Any, CultureInfo.InvariantCulture, out var dh))
                    {
                        hours += dh;
                    }
                    else
                    {
                        return (false, 0);
                    }
                }

                if (string.IsNullOrEmpty(mn) == false)
                {
                    if (double.TryParse(mn, NumberStyles.Any, CultureInfo.InvariantCulture, out var dmn))
                    {
                        hours += dmn / 60;
                    }
                    else
                    {
                        return (false, 0);
                    }
                }
                return (true, hours);

            }

            return (false, 0);

        }
        catch (Exception)
        {
            return (false, 0);
        }
    }

    /// <summary>
    /// Zformátuje do textu
    /// </summary>
    public static string TransformToText(double totalHours)
    {
        // (int) truncates the total hours and Minutes is only the minute component, so seconds are
        // dropped: 1.75 gives "1h 45m" and 2.999 gives "2h 59m".
        TimeSpan totalTimeSpan = TimeSpan.FromHours(totalHours);

        return $"{(int)totalTimeSpan.TotalHours}h {totalTimeSpan.Minutes}m";
    }
}
