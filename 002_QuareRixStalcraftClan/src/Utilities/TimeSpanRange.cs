namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Represents a range between 2 <see cref="TimeSpan" /> values.
/// </summary>
public readonly struct TimeSpanRange
{
	/// <summary>
	/// Start of the range.
	/// </summary>
	public TimeSpan Start { get; }

	/// <summary>
	/// End of the range.
	/// </summary>
	public TimeSpan End { get; }

	/// <summary>
	/// Creates a new instance of <see cref="TimeSpanRange" />.
	/// </summary>
	/// <param name="start">Start of the range.</param>
	/// <param name="end">End of the range.</param>
	/// <exception cref="ArgumentException">Parameter <paramref name="end" /> is less than <paramref name="start" />.</exception>
	public TimeSpanRange(TimeSpan start, TimeSpan end)
	{
		// Equal ends are allowed; only an end before the start throws.
		if (end < start)
			throw new ArgumentException("End must be greater than or equal to Start.", nameof(end));

		Start = start;
		End = end;
	}

	/// <summary>
	/// Converts this <see cref="TimeSpanRange" /> instance to a <see cref="DateTimeRange" /> instance.
	/// </summary>
	/// <param name="baseDate">Base date for the range boundaries.</param>
	/// <param name="kind">Kind of date time to assume. <see cref="DateTimeKind.Unspecified" /> by default.</param>
	/// <returns>Created date time range.</returns>
	public DateTimeRange ToDateTimeRange(DateOnly baseDate, DateTimeKind kind = DateTimeKind.Unspecified)
	{
		// Offsets are added to midnight of baseDate with the given Kind and may run past one day.
		// Start 22:00 and End 26:00 give 22:00 on baseDate to 02:00 the next day.
		DateTime baseTimestamp = baseDate.ToDateTime(TimeOnly.MinValue, kind);
		return new DateTimeRange(
			baseTimestamp.Add(Start),
			baseTimestamp.Add(End));
	}
}
