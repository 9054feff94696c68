/*
 * Turns a TimeSpan into English text such as "1 week, 2 days and 3 hours". BuildComponents walks
 * from weeks down to seconds, adding the pluralised parts that the chosen TimePeriodFormat allows,
 * and Format joins them with commas and a final "and". Low precision stops after the first part,
 * medium precision drops seconds and zero hours, and the WithoutWeeks and WithoutWeeksOrDays
 * formats fold those units into days or total hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan.Globalization.Services
{
    public sealed class TimePeriodFormatter : ITimePeriodFormatter
    {
        private const int _daysInWeek = 7;

        public string Format(TimeSpan period, TimePeriodFormat format)
        {
            List<string> components = BuildComponents(period, format);

            // The list is never empty, because the minutes step adds a part whenever none exists
            // yet; a zero period gives "0 minutes".
            if (components.Count == 1)
                return components.First().ToString();
            else
                return $"{string.Join(", ", components.Take(components.Count - 1))} and {components.Last()}";
        }

        private static List<string> BuildComponents(TimeSpan period, TimePeriodFormat format)
        {
            bool hasLowPrecision = format is TimePeriodFormat.LowPrecision or TimePeriodFormat.LowPrecisionWithoutWeeks or TimePeriodFormat.LowPrecisionWithoutWeeksOrDays;
            bool hasMediumPrecision = format is TimePeriodFormat.MediumPrecision or TimePeriodFormat.MediumPrecisionWithoutWeeks or TimePeriodFormat.MediumPrecisionWithoutWeeksOrDays;
            bool skipWeeks = format is TimePeriodFormat.LowPrecisionWithoutWeeks or TimePeriodFormat.MediumPrecisionWithoutWeeks or TimePeriodFormat.HighPrecisionWithoutWeeks
                || format is TimePeriodFormat.LowPrecisionWithoutWeeksOrDays or TimePeriodFormat.MediumPrecisionWithoutWeeksOrDays or TimePeriodFormat.HighPrecisionWithoutWeeksOrDays;
            bool skipDays = format is TimePeriodFormat.LowPrecisionWithoutWeeksOrDays or TimePeriodFormat.MediumPrecisionWithoutWeeksOrDays or TimePeriodFormat.HighPrecisionWithoutWeeksOrDays;
            bool includeSeconds = format is TimePeriodFormat.HighPrecision or TimePeriodFormat.HighPrecisionWithoutWeeks or TimePeriodFormat.HighPrecisionWithoutWeeksOrDays;
            // Capacity only presizes the list; a format outside the nine accepted ones throws
            // ArgumentException here.
            int capacity = hasLowPrecision ? 1 :
                format switch
                {
                    TimePeriodFormat.HighPrecisionWithoutWeeksOrDays => 5,
                    TimePeriodFormat.HighPrecisionWithoutWeeks => 6,
                    TimePeriodFormat.HighPrecision => 7,
                    TimePeriodFormat.MediumPrecisionWithoutWeeksOrDays => 2,
                    TimePeriodFormat.MediumPrecisionWithoutWeeks => 3,
                    TimePeriodFormat.MediumPrecision => 4,
                    _ => throw new ArgumentException($"Time period format {format} is not valid for formatting", nameof(format))
                };
            List<string> components = new List<string>(capacity);

            void AddComponent(long value, string text)
            {
                // Any value other than 1 gets the plural, including 0, as in "0 minutes".
                if (value == 1)
                    components.Add($"{value} {text}");
                else
                    components.Add($"{value} {text}s");
            }

            if (!skipWeeks && period.Days >= _daysInWeek)
            {
                AddComponent(period.Days / _daysInWeek, "week");
                if (hasLowPrecision && components.Count != 0)
                    return components;
            }

            if (!skipDays)
            {
                if (period.Days > 0 || components.Count != 0)
                {
                    // Once a week part exists, days are added even when zero: under HighPrecision,
                    // 14 days gives "2 weeks, 0 days and 0 hours". Without weeks all days are
                    // shown, so 10 days reads "10 days", not "1 week and 3 days".
                    AddComponent(skipWeeks ? period.Days : period.Days % _daysInWeek, "day");
                    if (hasLowPrecision && components.Any())
                        return components;
                }
            }

            // With days skipped, whole hours come from TotalHours, so 2 days and 3 hours reads "51
            // hours".
            if (period.Hours > 0 || skipDays && (int)period.TotalHours > 0 || components.Count != 0)
            {
                if (skipDays)
                    AddComponent((int)period.TotalHours, "hour");
                else if (!hasMediumPrecision || period.Hours != 0)
                    AddComponent(period.Hours, "hour");

                if (hasLowPrecision && components.Count != 0)
                    return components;
            }

            // Example, HighPrecision with 9 days, 3 hours, 0 minutes and 5 seconds: "1 week", "2
            // days", "3 hours", then minutes are skipped as zero and seconds added, giving "1
            // week, 2 days, 3 hours and 5 seconds".
            if (period.Minutes > 0 || components.Count == 0)
            {
                AddComponent(period.Minutes, "minute");
                if (!includeSeconds)
                    return components;
            }

            if (period.Seconds > 0 || components.Count == 0)
                AddComponent(period.Seconds, "second");

            return components;
        }
    }
}
