/*
 * Turns a UTC timestamp into text for a format, culture and options.
 */
using System.Globalization;

namespace QuareRix.StalcraftClan.Globalization;

public interface ITimestampFormatter
{
    string Format(DateTime timestampUtc, TimestampFormat format, CultureInfo culture, TimestampFormattingOptions options);
}
