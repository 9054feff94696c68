/*
 * Init-only settings for relative timestamp text, whose defaults give English wording such as "in
 * ..." and "... ago"; Default is one shared instance holding those defaults.
 */
namespace QuareRix.StalcraftClan.Globalization
{
    public sealed class TimestampFormattingOptions
    {
        public string RelativeTooLowPrecisionText { get; init; } = "less than an hour";
        public string RelativeInPastText { get; init; } = "ago";
        public string RelativeInFutureText { get; init; } = "in";

        public RelativeTextPosition RelativeInPastTextPosition { get; init; } = RelativeTextPosition.AfterValue;
        public RelativeTextPosition RelativeInFutureTextPosition { get; init; } = RelativeTextPosition.BeforeValue;

        public bool AdjustToLocalTime { get; init; } = true;

        public static TimestampFormattingOptions Default { get; } = new();

        /// <summary>
        /// Chooses whether the past or future word goes before or after the value; the defaults put
        /// "in" before it and "ago" after it.
        /// </summary>
        public enum RelativeTextPosition
        {
            Disabled,
            BeforeValue,
            AfterValue
        }
    }
}
