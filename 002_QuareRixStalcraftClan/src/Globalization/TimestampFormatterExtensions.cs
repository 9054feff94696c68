/*
 * Shorter overloads of ITimestampFormatter.Format that fill in the omitted arguments, using
 * CultureInfo.CurrentCulture when no culture is given and null options when none are given, then
 * delegate to the four-argument interface method.
 */
using System.Globalization;

namespace QuareRix.StalcraftClan.Globalization;

public static class TimestampFormatterExtensions
{
    public static string Format(this ITimestampFormatter formatter, DateTime timestamp, TimestampFormat format)
        => formatter.Format(timestamp, format, CultureInfo.CurrentCulture, options: null);

    public static string Format(this ITimestampFormatter formatter, DateTime timestamp, TimestampFormat format, CultureInfo culture)
        => formatter.Format(timestamp, format, culture, options: null);

    public static string Format(this ITimestampFormatter formatter, DateTime timestamp, TimestampFormat format, TimestampFormattingOptions options)
        => formatter.Format(timestamp, format, CultureInfo.CurrentCulture, options);
}
