/*
 * Three precision levels, each optionally leaving out weeks, or both weeks and days, from the
 * formatted period.
 */
namespace QuareRix.StalcraftClan.Globalization;

public enum TimePeriodFormat
{
    LowPrecision,
    LowPrecisionWithoutWeeks,
    LowPrecisionWithoutWeeksOrDays,
    MediumPrecision,
    MediumPrecisionWithoutWeeks,
    MediumPrecisionWithoutWeeksOrDays,
    HighPrecision,
    HighPrecisionWithoutWeeks,
    HighPrecisionWithoutWeeksOrDays,
}
