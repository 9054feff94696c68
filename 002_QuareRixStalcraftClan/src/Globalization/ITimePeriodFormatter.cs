/*
 * Turns a time span into text in one of the period formats.
 */
namespace QuareRix.StalcraftClan.Globalization;

public interface ITimePeriodFormatter
{
    string Format(TimeSpan period, TimePeriodFormat format);
}
