/*
 * Builds deadtime schedules from configured time-of-day ranges in UTC and answers when the last,
 * current and next deadtime happen. The UTC list and one list per supported region, shifted by the
 * region's UTC offset, are each sorted by start and then end. They are built on first use and kept
 * in fields for later calls. GetLast, GetCurrent and GetNext place each range on today's UTC date,
 * compare it with the current time, and fall back to yesterday or tomorrow when no range today
 * fits.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NodaTime.Extensions;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.DeadTime.Services
{
    public sealed class DeadTimeScheduleProvider : IDeadTimeScheduleProvider
    {
        private readonly DeadTimeOptions _deadTimeOptions;
        private readonly ILogger _log;

        // cache
        private IEnumerable<TimeSpanRange> _utcSchedule;
        /// <summary>
        /// Filled all at once with the four supported regions; any other region has no entry.
        /// </summary>
        private IDictionary<StalcraftRegion, IEnumerable<TimeSpanRange>> _regionSchedule;

        public DeadTimeScheduleProvider(IOptions<DeadTimeOptions> deadTimeOptions, ILogger<DeadTimeScheduleProvider> log)
        {
            // The options value is read once, so later changes to the options are not picked up
            // here.
            this._deadTimeOptions = deadTimeOptions.Value;
            this._log = log;
        }

        /// <summary>Gets UTC server deadtime schedule.</summary>
        public IEnumerable<TimeSpanRange> GetScheduleUtc()
        {
            // ToArray stores the sorted result, so later enumerations do not sort again.
            if (_utcSchedule == null)
                this._utcSchedule = OrderSchedule(this._deadTimeOptions.Schedule).ToArray();
            return _utcSchedule;
        }

        /// <summary>Gets deadtime schedule adjusted to specified <paramref name="region"/>.</summary>
        public IEnumerable<TimeSpanRange> GetScheduleForRegion(StalcraftRegion region)
        {
            // Shifts each configured range by the region offset, then sorts the shifted ranges.
            IEnumerable<TimeSpanRange> GetRegionSchedule(StalcraftRegion r)
                => OrderSchedule(AdjustToRegion(this._deadTimeOptions.Schedule, r)).ToArray();

            // ensure cache is filled
            if (_regionSchedule == null)
                this._regionSchedule = new Dictionary<StalcraftRegion, IEnumerable<TimeSpanRange>>()
                {
                    [StalcraftRegion.EU] = GetRegionSchedule(StalcraftRegion.EU),
                    [StalcraftRegion.NA] = GetRegionSchedule(StalcraftRegion.NA),
                    [StalcraftRegion.SEA] = GetRegionSchedule(StalcraftRegion.SEA),
                    [StalcraftRegion.RU] = GetRegionSchedule(StalcraftRegion.RU),
                };

            // A region outside the four cached ones throws ArgumentException rather than returning
            // an empty schedule.
            if (!_regionSchedule.TryGetValue(region, out IEnumerable<TimeSpanRange>? schedule))
                throw new ArgumentException($"Unsupported Stalcraft region {region}.", nameof(region));
            return schedule!;
        }

        /// <summary>Gets last (previous) deadtime.</summary>
        public DateTimeRange GetLast(StalcraftRegion region)
        {
            // The list is reversed so the latest range comes first. With ranges 02:00–03:00 and
            // 14:00–15:00 at 10:00, 14:00–15:00 is skipped and 02:00–03:00 today is returned.
            IEnumerable<TimeSpanRange> schedule = GetScheduleForRegion(region).Reverse();

            DateTime now = DateTime.UtcNow;
            DateTime today = now.Date;
            foreach (TimeSpanRange range in schedule)
            {
                if (now >= today.Add(range.Start) && now >= today.Add(range.End))
                    return range.ToDateTimeRange(DateOnly.FromDateTime(today), DateTimeKind.Utc);
            }

            // If no range has ended yet today, the first item of the reversed list is the day's
            // latest range, placed on yesterday's date.
            TimeSpanRange nextRange = schedule.First();
            today = now.AddDays(-1);
            return nextRange.ToDateTimeRange(DateOnly.FromDateTime(today), DateTimeKind.Utc);
        }

        /// <summary>Gets current deadtime.</summary>
        /// <remarks>Returns <c>null</c> if deadtime is not currently active for <paramref name="region"/>.</remarks>
        public DateTimeRange? GetCurrent(StalcraftRegion region)
        {
            IEnumerable<TimeSpanRange> schedule = GetScheduleForRegion(region); // ensures chronological order

            DateTime now = DateTime.UtcNow;
            DateTime today = now.Date;
            foreach (TimeSpanRange range in schedule)
            {
                // Because ranges are sorted, a range that has not started yet means no earlier one
                // is still running, so no deadtime is active.
                if (now < today.Add(range.Start))
                    return null;
                if (now < today.Add(range.End))
                    return range.ToDateTimeRange(DateOnly.FromDateTime(today), DateTimeKind.Utc);
            }

            return null;
        }

        /// <summary>Gets next deadtime.</summary>
        public DateTimeRange GetNext(StalcraftRegion region)
        {
            IEnumerable<TimeSpanRange> schedule = GetScheduleForRegion(region);

            DateTime now = DateTime.UtcNow;
            DateTime today = now.Date;
            foreach (TimeSpanRange range in schedule)
            {
                // Returns the first range today that has not started yet; a range already in
                // progress is skipped.
                if (now <= today.Add(range.End) && now <= today.Add(range.Start))
                    return range.ToDateTimeRange(DateOnly.FromDateTime(today), DateTimeKind.Utc);
            }

            // If every range today has started, the earliest range is placed on tomorrow's date.
            TimeSpanRange nextRange = schedule.First();
            today = now.AddDays(1);
            return nextRange.ToDateTimeRange(DateOnly.FromDateTime(today), DateTimeKind.Utc);
        }

        #region Helpers
        private IEnumerable<TimeSpanRange> AdjustToRegion(IEnumerable<TimeSpanRange> schedule, StalcraftRegion region)
            => schedule
                .Select(range => AdjustToRegion(range, region))
                .OrderBy(range => range.Start);
        private TimeSpanRange AdjustToRegion(TimeSpanRange range, StalcraftRegion region)
        {
            // The offset is subtracted in hours; with an offset of 3, 12:00 becomes 09:00. The
            // result is not wrapped into one day, so 01:00 becomes -02:00.
            int offset = StalcraftServerTime.RegionUtcOffset[region];
            TimeSpan AdjustToRegion(TimeSpan time) => time.Add(TimeSpan.FromHours(-offset));

            TimeSpan start = AdjustToRegion(range.Start);
            TimeSpan end = AdjustToRegion(range.End);
            return new TimeSpanRange(start, end);
        }

        /// <summary>
        /// Ties on start are broken by end, so the order of equal starts does not depend on the
        /// configuration order.
        /// </summary>
        private IOrderedEnumerable<TimeSpanRange> OrderSchedule(IEnumerable<TimeSpanRange> schedule)
            => schedule
                .OrderBy(range => range.Start)
                .ThenBy(range => range.End);
        #endregion
    }
}
