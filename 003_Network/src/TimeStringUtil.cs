using System;
using System.Globalization;

/// <summary>
/// Reads the times written in the tables ("yyyy-MM-dd HH:mm:ss", or without seconds, or a date).
/// </summary>
public static class TimeStringUtil
{
    static readonly string[] Formats = { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm", "yyyy/MM/dd" };

    public static bool TryParseExact(string text, out DateTime time)
    {
        return DateTime.TryParseExact((text ?? string.Empty).Trim(), Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
    }
}
