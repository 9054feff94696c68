using QuareRix.StalcraftClan.Globalization;

namespace QuareRix.StalcraftClan.UI.Utilities
{
	/// <summary>
	/// Utilities for creating charts.
	/// </summary>
	public static class ChartUtilities
	{
		/// <summary>
		/// Formats a sequence of <see cref="DateTime"/> to labels to be used in a chart axis.
		/// </summary>
		/// <param name="dates">Dates to format labels for.</param>
		/// <param name="formatter">Formatter to format the dates with.</param>
		/// <param name="format">Timestamp format to use.</param>
		/// <param name="maxLabelCount">Maximum amount of labels in the resulting sequence.</param>
		/// <param name="labelSkip">List manipulation to determine where the skipped elements will be.</param>
		/// <returns>A string array containing label for each element in <paramref name="dates"/>.</returns>
		public static string[] FormatDateLabels(IEnumerable<DateTime> dates, ITimestampFormatter formatter, TimestampFormat format, int maxLabelCount = 14, LabelSkipMode labelSkip = LabelSkipMode.IncludeFirst)
			=> FormatDateLabels(dates, dt => formatter.Format(dt, format), maxLabelCount, labelSkip);

		/// <summary>
		/// Formats a sequence of <see cref="DateTime"/> to labels to be used in a chart axis.
		/// </summary>
		/// <param name="dates">Dates to format labels for.</param>
		/// <param name="format">Function to format the dates with.</param>
		/// <param name="maxLabelCount">Maximum amount of labels in the resulting sequence.</param>
		/// <param name="labelSkip">List manipulation to determine where the skipped elements will be.</param>
		/// <returns>A string array containing label for each element in <paramref name="dates"/>.</returns>
		public static string[] FormatDateLabels(IEnumerable<DateTime> dates, Func<DateTime, string> format, int maxLabelCount = 14, LabelSkipMode labelSkip = LabelSkipMode.IncludeFirst)
		{
			// Null or empty input returns an empty array early, so the interval below is never
			// computed from a zero count.
			if (dates == null || !dates.Any())
				return Array.Empty<string>();
			// For IncludeLast the dates are reversed so the stepping starts from the last date.
			// The labels are reversed back before returning.
			if (labelSkip == LabelSkipMode.IncludeLast)
				dates = dates.Reverse();

			int count = dates.Count();
			// Only every labelInterval-th date gets a label. For example, 30 dates with a maximum
			// of 14 give an interval of ceil(30/14) = 3, so labels land at indexes 0, 3, ..., 27,
			// which is 10 labels.
			int labelInterval = (int)Math.Ceiling((double)count / maxLabelCount);
			// The sequence is materialised once so that ElementAt indexes an array instead of
			// re-enumerating the source.
			dates = dates as DateTime[] ?? dates.ToArray();
			string[] labels = new string[count];
			for (int i = 0; i < count; i++)
			{
				DateTime date = dates.ElementAt(i);
				if (i % labelInterval == 0)
					labels[i] = format(date);
				else
					labels[i] = string.Empty;
			}
			// The final date always gets a label, even when it falls between intervals.
			if (labelSkip == LabelSkipMode.IncludeFirstAndLast)
			{
				int lastIndex = count - 1;
				labels[lastIndex] = format(dates.ElementAt(lastIndex));
			}

			if (labelSkip == LabelSkipMode.IncludeLast)
				return labels.Reverse().ToArray();
			return labels;
		}
	}
}
