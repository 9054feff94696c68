/*
 * Pairs an instant with a Stalcraft region whose fixed hour offset from UTC comes from
 * RegionUtcOffset. FromUtcTime and FromServerTime throw ArgumentException for any region other
 * than EU, NA, SEA and RU, then store the time as a DateTimeOffset at that region's offset, so
 * ServerTime reads the regional clock and UtcTime the UTC clock.
 */
using NodaTime;
using NodaTime.Extensions;
using NodaTime.Text;

namespace QuareRix.StalcraftClan;

public readonly struct StalcraftServerTime
{
    /// <summary>
    /// Offsets are whole hours and never change for daylight saving.
    /// </summary>
    public static IReadOnlyDictionary<StalcraftRegion, int> RegionUtcOffset { get; } = new Dictionary<StalcraftRegion, int>()
    {
        { StalcraftRegion.EU, 1 },
        { StalcraftRegion.NA, -4 },
        { StalcraftRegion.SEA, 8 },
        { StalcraftRegion.RU, 3 },
    };

    public DateTimeOffset Value { get; }
    public StalcraftRegion Region { get; }
    public DateTime ServerTime => this.Value.DateTime;
    public DateTime UtcTime => this.Value.ToUniversalTime().DateTime;

    public StalcraftServerTime(DateTimeOffset time, StalcraftRegion region)
    { 
        this.Value = time;
        this.Region = region;
    }
        
    public static StalcraftServerTime Now(StalcraftRegion region)
        => FromUtcTime(DateTime.UtcNow, region);

    /// <summary>
    /// With utcTime 12:00 in region NA, the result reads 08:00 at offset -4. A DateTime of
    /// unspecified kind is read as UTC.
    /// </summary>
    public static StalcraftServerTime FromUtcTime(DateTime utcTime, StalcraftRegion region)
    {
        if (!region.IsSupported())
            throw new ArgumentException($"Unsupported Stalcraft region {region}.", nameof(region));
        int offset = RegionUtcOffset[region];
        return new StalcraftServerTime(new DateTimeOffset(utcTime.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(utcTime, DateTimeKind.Utc) : utcTime).ToOffset(TimeSpan.FromHours(offset)), region);
    }

    public static StalcraftServerTime FromServerTime(DateTime serverTime, StalcraftRegion region)
    {
        if (!region.IsSupported())
            throw new ArgumentException($"Unsupported Stalcraft region {region}.", nameof(region));
        int offset = RegionUtcOffset[region];
        // Example: server time 08:00 in NA minus -4 hours is 12:00 UTC, which is then shown again
        // at offset -4 as 08:00. The Kind of serverTime is ignored.
        return new StalcraftServerTime(new DateTimeOffset(DateTime.SpecifyKind(serverTime.AddHours(-offset), DateTimeKind.Utc)).ToOffset(TimeSpan.FromHours(offset)), region);
    }
}
