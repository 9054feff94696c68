namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Represents a range between 2 <see cref="DateTime" /> values.
/// </summary>
public readonly struct DateTimeRange
{
	/// <summary>
	/// Start of the range.
	/// </summary>
	public DateTime Start { get; }

	/// <summary>
	/// End of the range.
	/// </summary>
	public DateTime End { get; }

	/// <summary>
	/// Creates a new instance of <see cref="DateTimeRange" />.
	/// </summary>
	/// <param name="start">Start of the range.</param>
	/// <param name="end">End of the range.</param>
	/// <exception cref="ArgumentException">Parameter <paramref name="end" /> is less than <paramref name="start" />.</exception>
	public DateTimeRange(DateTime start, DateTime end)
	{
		// Equal start and end are allowed and give a single-instant range.
		if (start > end)
			throw new ArgumentException("End date time must not be less than start date time", nameof(end));

		// IsWithinRange includes both ends. DateTime comparison looks only at ticks, so a UTC
		// value and a local value with the same clock time compare equal.
		Start = start;
		End = end;
	}

	/// <summary>
	/// Checks if a given <see cref="DateTime" /> value is within this range.
	/// </summary>
	/// <param name="value">Value to check.</param>
	/// <returns>True if the value is within this range, false otherwise.</returns>
	public bool IsWithinRange(DateTime value) => value >= Start && value <= End;
}
