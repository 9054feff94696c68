/*
 * Points the process time zone at Asia/Kolkata, which is UTC+5:30, and checks that formatting
 * gives the same text for a UTC value and for the same instant expressed as local time. The
 * original TZ value and the cached zone data are restored in finally, and the collection keeps
 * other tests from running meanwhile.
 */
using System.Globalization;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Globalization.Services;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

/// <summary>Runs alone: it moves the process to a time zone away from UTC.</summary>
[CollectionDefinition("local time zone", DisableParallelization = true)]
public class LocalTimeZoneCollection { }

[Collection("local time zone")]
public class TimestampFormatterTests
{
    [Fact]
    public void LocalValue_IsNotShiftedAgain()
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Asia/Kolkata");
        // The runtime caches the local zone, so the cache is cleared after TZ is changed and again
        // after it is restored.
        TimeZoneInfo.ClearCachedData();
        try
        {
            var formatter = new TimestampFormatter(new TimePeriodFormatter());
            DateTime utc = new(2026, 12, 14, 8, 0, 0, DateTimeKind.Utc);

            // 08:00 UTC plus 5:30 gives 13:30. The local-kind value on the next line must come out
            // the same, not shifted a second time.
            Assert.Equal("13:30", formatter.Format(utc, TimestampFormat.ShortTime, CultureInfo.InvariantCulture));
            Assert.Equal("13:30", formatter.Format(utc.ToLocalTime(), TimestampFormat.ShortTime, CultureInfo.InvariantCulture));
            // Relative text for a moment three hours ahead must not depend on whether the value is
            // UTC or local.
            Assert.Equal(formatter.Format(DateTime.UtcNow.AddHours(3), TimestampFormat.RelativeLowPrecision),
                formatter.Format(DateTime.Now.AddHours(3), TimestampFormat.RelativeLowPrecision));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
