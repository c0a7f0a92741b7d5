using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Durations and labels as the screens show them. A duration is in seconds (a negative one counts
/// as 0); its units are d, h, m and s:
///   FormatTime(3725)      "1h 2m 5s"      the units that are not zero ("0s" for none)
///   FormatTime2(3725)     "1h"            the largest unit only
///   FormatTime3(3725, b)  "01:02" / "01:02:05" (b) hours and minutes, with seconds when b
///   FormatTime4(90125, 2) "1d 1h"         the first n units (3 unless given) from the largest that is not zero
///   FormatTime5(3725, b)  "02:05" / "01:02:05" minutes and seconds, with hours when b or any
///   FormatTime5D(90125)   "1d 01:02:05"   days before the clock, when there are any
///   FormatTime6, FormatTime8 as FormatTime4; FormatTime7 as FormatTime3; FormatTime9 as FormatTime5D.
/// </summary>
public static class StringFormatter
{
    private static readonly int[] UnitSeconds = { 86400, 3600, 60, 1 };
    private static readonly string[] UnitNames = { "d", "h", "m", "s" };
    private const uint DefaultUnits = 3;

    private static long[] Split(long seconds)
    {
        seconds = Math.Max(0, seconds);
        long[] parts = new long[UnitSeconds.Length];
        for (int i = 0; i < UnitSeconds.Length; i++)
        {
            parts[i] = seconds / UnitSeconds[i];
            seconds %= UnitSeconds[i];
        }
        return parts;
    }

    public static string FormatTime(long seconds)
    {
        long[] parts = Split(seconds);
        List<string> shown = new List<string>();
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] > 0)
            {
                shown.Add(parts[i] + UnitNames[i]);
            }
        }
        return shown.Count == 0 ? "0s" : string.Join(" ", shown.ToArray());
    }

    public static string FormatTime2(long seconds)
    {
        return FormatTime4(seconds, 1);
    }

    public static string FormatTime3(long seconds, bool showSeconds)
    {
        seconds = Math.Max(0, seconds);
        long hours = seconds / 3600;
        long minutes = seconds % 3600 / 60;
        string clock = hours.ToString("00") + ":" + minutes.ToString("00");
        return showSeconds ? clock + ":" + (seconds % 60).ToString("00") : clock;
    }

    public static string FormatTime4(long seconds, uint count = DefaultUnits)
    {
        long[] parts = Split(seconds);
        int first = 0;
        while (first < parts.Length - 1 && parts[first] == 0)
        {
            first++;
        }
        List<string> shown = new List<string>();
        for (int i = first; i < parts.Length && shown.Count < Math.Max(1u, count); i++)
        {
            shown.Add(parts[i] + UnitNames[i]);
        }
        return string.Join(" ", shown.ToArray());
    }

    public static string FormatTime5(long seconds, bool showHours)
    {
        seconds = Math.Max(0, seconds);
        long hours = seconds / 3600;
        string clock = (seconds % 3600 / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        return showHours || hours > 0 ? hours.ToString("00") + ":" + clock : clock;
    }

    public static string FormatTime5D(long seconds)
    {
        seconds = Math.Max(0, seconds);
        long days = seconds / 86400;
        string clock = FormatTime5(seconds % 86400, true);
        return days > 0 ? days + "d " + clock : clock;
    }

    public static string FormatTime6(long seconds, uint count = DefaultUnits)
    {
        return FormatTime4(seconds, count);
    }

    public static string FormatTime7(long seconds, bool showSeconds)
    {
        return FormatTime3(seconds, showSeconds);
    }

    public static string FormatTime8(long seconds, uint count = DefaultUnits)
    {
        return FormatTime4(seconds, count);
    }

    public static string FormatTime9(long seconds)
    {
        return FormatTime5D(seconds);
    }

    /// <summary>
    /// A count as a label shows it.
    /// </summary>
    public static string ChangeNumberToString(int number)
    {
        return number.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Puts the text in the label on one line (line breaks become spaces).
    /// </summary>
    public static void FormatTextFieldString(UILabel label, string text)
    {
        label.text = text == null ? string.Empty : text.Replace("\r", string.Empty).Replace('\n', ' ');
    }
}
