/*
 * Gives dead time schedules as time ranges, in UTC or per region, and a region's last, current
 * (nullable) and next dated range.
 */
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.DeadTime;

public interface IDeadTimeScheduleProvider
{
    IEnumerable<TimeSpanRange> GetScheduleUtc();
    IEnumerable<TimeSpanRange> GetScheduleForRegion(StalcraftRegion region);
    DateTimeRange GetLast(StalcraftRegion region);
    DateTimeRange? GetCurrent(StalcraftRegion region);
    DateTimeRange GetNext(StalcraftRegion region);
}
