/*
 * Output styles for timestamp formatting: absolute date and time layouts at several lengths, three
 * relative precisions, and day with month.
 */
namespace QuareRix.StalcraftClan.Globalization;

public enum TimestampFormat
{
    FullDateTime,
    FullDateTimeWithSeconds,
    FullDate,
    LongDate,
    LongTime,
    LongDateTime,
    LongDateTimeWithSeconds,
    ShortDate,
    ShortTime,
    ShortDateTime,
    ShortDateTimeWithSeconds,
    RelativeLowPrecision,
    RelativeMediumPrecision,
    RelativeHighPrecision,
    DayAndMonth
}
