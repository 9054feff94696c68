namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Helper methods for April Fools.
/// </summary>
public static class AprilFools
{
	/// <summary>
	/// Time range for April Fools in region-invariant time.
	/// </summary>
	public static DateTimeRange RegionInvariantTimeRange
	{
		get
		{
			// The window is rebuilt on every read from the current UTC year. All regional windows
			// are given in UTC, and both ends count as inside.
			DateTime now = DateTime.UtcNow;
			int year = now.Year;
			// Runs from 11:00 UTC on 31 March to 12:00 UTC on 2 April, a 49-hour window.
			return new DateTimeRange(
				new DateTime(year, 4, 1, 0, 0, 0, DateTimeKind.Utc).AddHours(-13),
				new DateTime(year, 4, 2, 0, 0, 0, DateTimeKind.Utc).AddHours(12));
		}
	}

	/// <summary>
	/// Time range for April Fools in North America region-accurate timezones.
	/// </summary>
	public static DateTimeRange NARegionTimeRange
	{
		get
		{
			DateTime now = DateTime.UtcNow;
			int year = now.Year;
			// Runs from 03:00 UTC on 1 April to 12:00 UTC on 2 April.
			return new DateTimeRange(
				new DateTime(year, 4, 1, 0, 0, 0, DateTimeKind.Utc).AddHours(3),
				new DateTime(year, 4, 2, 0, 0, 0, DateTimeKind.Utc).AddHours(12));
		}
	}

	/// <summary>
	/// Time range for April Fools in Europe region-accurate timezones.
	/// </summary>
	public static DateTimeRange EURegionTimeRange
	{
		get
		{
			DateTime now = DateTime.UtcNow;
			int year = now.Year;
			// Runs from 21:00 UTC on 31 March to 02:00 UTC on 2 April.
			return new DateTimeRange(
				new DateTime(year, 4, 1, 0, 0, 0, DateTimeKind.Utc).AddHours(-3),
				new DateTime(year, 4, 2, 0, 0, 0, DateTimeKind.Utc).AddHours(2));
		}
	}

	/// <summary>
	/// Time range for April Fools in Russia region-accurate timezones.
	/// </summary>
	public static DateTimeRange RURegionTimeRange
	{
		get
		{
			DateTime now = DateTime.UtcNow;
			int year = now.Year;
			// Runs from 16:00 UTC on 31 March to 20:00 UTC on 1 April.
			return new DateTimeRange(
				new DateTime(year, 4, 1, 0, 0, 0, DateTimeKind.Utc).AddHours(-8),
				new DateTime(year, 4, 2, 0, 0, 0, DateTimeKind.Utc).AddHours(-4));
		}
	}

	/// <summary>
	/// Time range for April Fools in South East Asia region-accurate timezones.
	/// </summary>
	public static DateTimeRange SEARegionTimeRange
	{
		get
		{
			DateTime now = DateTime.UtcNow;
			int year = now.Year;
			// Runs from 11:00 UTC on 31 March to 16:00 UTC on 1 April.
			return new DateTimeRange(
				new DateTime(year, 4, 1, 0, 0, 0, DateTimeKind.Utc).AddHours(-13),
				new DateTime(year, 4, 2, 0, 0, 0, DateTimeKind.Utc).AddHours(-8));
		}
	}

	/// <summary>
	/// Checks if the current time is April Fools for given Stalcraft region.
	/// </summary>
	/// <param name="region">Stalcraft region to check.</param>
	/// <returns>True if it's April Fools for given region, otherwise false.</returns>
	/// <exception cref="ArgumentException">Occurs when given region is not supported.</exception>
	public static bool IsAprilFoolsForRegion(StalcraftRegion region)
	{
		// Any region other than these four throws ArgumentException.
		return region switch
		{
			StalcraftRegion.EU => EURegionTimeRange.IsWithinRange(DateTime.UtcNow),
			StalcraftRegion.NA => NARegionTimeRange.IsWithinRange(DateTime.UtcNow),
			StalcraftRegion.SEA => SEARegionTimeRange.IsWithinRange(DateTime.UtcNow),
			StalcraftRegion.RU => RURegionTimeRange.IsWithinRange(DateTime.UtcNow),
			_ => throw new ArgumentException($"Unsupported Stalcraft region {region}")
		};
	}
}
