/*
 * Turns a timestamp into text for a culture. Format fills in the default options and culture and
 * treats values that are not Local as UTC. The relative formats go to FormatRelative, which
 * measures the distance from now and passes it to ITimePeriodFormatter. Every other format maps to
 * a pattern built from the culture's DateTimeFormatInfo.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace QuareRix.StalcraftClan.Globalization.Services
{
    /// <summary>
    /// Formats timestamps with the culture's own date and time patterns. The Relative formats write
    /// the distance from now through <see cref="ITimePeriodFormatter"/>.
    /// </summary>
    public sealed class TimestampFormatter : ITimestampFormatter
    {
        private readonly ITimePeriodFormatter _periodFormatter;

        public TimestampFormatter(ITimePeriodFormatter periodFormatter)
        {
            this._periodFormatter = periodFormatter;
        }

        public string Format(DateTime timestampUtc, TimestampFormat format, CultureInfo culture, TimestampFormattingOptions options)
        {
            // Null options and null culture fall back to the defaults and to the current culture.
            options ??= TimestampFormattingOptions.Default;
            culture ??= CultureInfo.CurrentCulture;
            // A local value is already adjusted; Utc and Unspecified values are taken as UTC.
            if (timestampUtc.Kind != DateTimeKind.Local)
                timestampUtc = DateTime.SpecifyKind(timestampUtc, DateTimeKind.Utc);

            switch (format)
            {
                // Each precision has its own lower limit: 1 hour for low, 1 minute for medium and
                // 1 second for high.
                case TimestampFormat.RelativeLowPrecision:
                    return this.FormatRelative(timestampUtc, TimePeriodFormat.LowPrecision, TimeSpan.FromHours(1), options);
                case TimestampFormat.RelativeMediumPrecision:
                    return this.FormatRelative(timestampUtc, TimePeriodFormat.MediumPrecision, TimeSpan.FromMinutes(1), options);
                case TimestampFormat.RelativeHighPrecision:
                    return this.FormatRelative(timestampUtc, TimePeriodFormat.HighPrecision, TimeSpan.FromSeconds(1), options);
            }

            // Local values are unchanged by ToLocalTime; UTC values are converted only when the
            // options ask for it.
            DateTime timestamp = options.AdjustToLocalTime ? timestampUtc.ToLocalTime() : timestampUtc;
            DateTimeFormatInfo info = culture.DateTimeFormat;
            // The culture's long date without the day of the week, e.g. "MMMM d, yyyy".
            string longDate = Regex.Replace(info.LongDatePattern, @"dddd[,.]?\s*", string.Empty).Trim();
            // The Full formats keep the weekday, while the Long formats use the trimmed long date
            // without it.
            string pattern = format switch
            {
                TimestampFormat.FullDateTime => $"{info.LongDatePattern} {info.ShortTimePattern}",
                TimestampFormat.FullDateTimeWithSeconds => info.FullDateTimePattern,
                TimestampFormat.FullDate => info.LongDatePattern,
                TimestampFormat.LongDate => longDate,
                TimestampFormat.LongTime => info.LongTimePattern,
                TimestampFormat.LongDateTime => $"{longDate} {info.ShortTimePattern}",
                TimestampFormat.LongDateTimeWithSeconds => $"{longDate} {info.LongTimePattern}",
                TimestampFormat.ShortDate => info.ShortDatePattern,
                TimestampFormat.ShortTime => info.ShortTimePattern,
                TimestampFormat.ShortDateTime => $"{info.ShortDatePattern} {info.ShortTimePattern}",
                TimestampFormat.ShortDateTimeWithSeconds => $"{info.ShortDatePattern} {info.LongTimePattern}",
                TimestampFormat.DayAndMonth => info.MonthDayPattern,
                _ => throw new ArgumentException($"Timestamp format {format} is not valid for formatting", nameof(format))
            };
            // The culture also supplies month and day names and separators.
            return timestamp.ToString(pattern, culture);
        }

        private string FormatRelative(DateTime timestampUtc, TimePeriodFormat periodFormat, TimeSpan precisionLimit, TimestampFormattingOptions options)
        {
            // Local values are converted back to UTC; a positive difference means the timestamp
            // lies in the future.
            TimeSpan difference = timestampUtc.ToUniversalTime() - DateTime.UtcNow;
            bool inFuture = difference > TimeSpan.Zero;
            // Past and future are formatted from the same absolute length.
            TimeSpan period = difference.Duration();
            // Below the precision limit the period would read as zero units.
            if (period < precisionLimit)
                return options.RelativeTooLowPrecisionText;

            // For example, 30 minutes ago with low precision (limit 1 hour) already returned the
            // too-low-precision text above, while with medium precision it is formatted here.
            string value = this._periodFormatter.Format(period, periodFormat);
            string text = inFuture ? options.RelativeInFutureText : options.RelativeInPastText;
            TimestampFormattingOptions.RelativeTextPosition position = inFuture ? options.RelativeInFutureTextPosition : options.RelativeInPastTextPosition;
            // The position is chosen separately for past and future; any other position value
            // yields the bare period without text.
            return position switch
            {
                TimestampFormattingOptions.RelativeTextPosition.BeforeValue => $"{text} {value}",
                TimestampFormattingOptions.RelativeTextPosition.AfterValue => $"{value} {text}",
                _ => value
            };
        }
    }
}
