/*
 * Checks DeadTimeScheduleProvider, built directly from DeadTimeOptions with a null logger. It
 * tests how the configured daily windows are sorted and shifted per region, and which window
 * counts as current, next and last. The second test places its windows relative to the present
 * moment in each region's server time, so it runs against the real clock rather than fixed dates.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using QuareRix.StalcraftClan.DeadTime;
using QuareRix.StalcraftClan.DeadTime.Services;
using QuareRix.StalcraftClan.Utilities;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

public class DeadTimeScheduleTests
{
    private static DeadTimeScheduleProvider Provider(IEnumerable<TimeSpanRange> schedule)
        => new(Options.Create(new DeadTimeOptions { Schedule = schedule }), NullLogger<DeadTimeScheduleProvider>.Instance);

    private static TimeSpanRange Range(double startHours, double endHours)
        => new(TimeSpan.FromHours(startHours), TimeSpan.FromHours(endHours));

    [Fact]
    public void Schedule_IsOrderedAndShiftedFromRegionTimeToUtc()
    {
        // The ranges go in out of order and GetScheduleUtc returns them sorted by start. RU gets
        // each range 3 hours earlier and NA 4 hours later, and NA's last range stays 24 to 26
        // rather than wrapping past midnight.
        var provider = Provider([Range(20, 22), Range(11, 13), Range(15, 17)]);

        Assert.Equal([Range(11, 13), Range(15, 17), Range(20, 22)], provider.GetScheduleUtc());
        Assert.Equal([Range(8, 10), Range(12, 14), Range(17, 19)], provider.GetScheduleForRegion(StalcraftRegion.RU));
        Assert.Equal([Range(15, 17), Range(19, 21), Range(24, 26)], provider.GetScheduleForRegion(StalcraftRegion.NA));
        Assert.Throws<ArgumentException>(() => provider.GetScheduleForRegion(StalcraftRegion.All));
    }

    /// <summary>
    /// Windows are given in hours from now (UTC), separated by ';'. Expected values are the start
    /// of the chosen window in hours from now; NaN means no current dead time.
    /// </summary>
    [Theory]
    [InlineData(StalcraftRegion.EU, "2,3; -3,-2; -0.5,0.5", -0.5, 2, -3)]
    [InlineData(StalcraftRegion.NA, "1,2; 4,5", double.NaN, 1, 4 - 24)]
    [InlineData(StalcraftRegion.SEA, "-1,-0.5; -3,-2", double.NaN, -3 + 24, -1)]
    public void CurrentNextAndLast(StalcraftRegion region, string windows, double current, double next, double last)
    {
        DateTime now = DateTime.UtcNow;
        TimeSpan local = now.TimeOfDay + TimeSpan.FromHours(StalcraftServerTime.RegionUtcOffset[region]);
        // Each window is offset from the current time of day in the region's server time, so
        // "-0.5,0.5" is running now. In the NA case no window covers now, the next one starts 1
        // hour ahead, and the last is yesterday's 4-to-5 window, hence 4 - 24.
        var provider = Provider(windows.Split(';').Select(w => w.Split(',').Select(double.Parse).ToArray())
            .Select(w => new TimeSpanRange(local + TimeSpan.FromHours(w[0]), local + TimeSpan.FromHours(w[1]))).ToArray());
        // A few seconds pass between taking now and the provider's own clock reads, so starts are
        // compared within 5 seconds.
        var precision = TimeSpan.FromSeconds(5);

        DateTimeRange? currentRange = provider.GetCurrent(region);
        Assert.Equal(double.IsNaN(current), currentRange is null);
        if (currentRange is DateTimeRange c)
            Assert.Equal(now.AddHours(current), c.Start, precision);
        Assert.Equal(now.AddHours(next), provider.GetNext(region).Start, precision);
        Assert.Equal(now.AddHours(last), provider.GetLast(region).Start, precision);
        Assert.Equal(DateTimeKind.Utc, provider.GetNext(region).Start.Kind);
    }
}
