/*
 * Holds one named character statistic whose value is one of an integer, a double, a date or a
 * duration, and compares two readings of the same statistic by a configurable winning condition.
 * The constructor routes the boxed value into one of four nullable private fields, which are what
 * gets serialized, and Value reads them back in a fixed precedence. CompareTo hands the matching
 * pair of fields to a generic helper, which applies the winning condition to the natural ordering
 * of the stored type.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.UI.Components.Characters
{
    [PrerenderingJsonConverter<CharacterStatMapping>]
    [DebuggerDisplay("{ID,nq}")]
    public sealed class CharacterStatMapping : IComparable<CharacterStatMapping>
    {
        [JsonProperty("id")]
        public string ID { get; }
        [JsonProperty("category")]
        public string Category { get; }
        [JsonProperty("displayName")]
        public string DisplayName { get; }
        /// <summary>
        /// An order of 0 equals the default and is left out of serialized output.
        /// </summary>
        [JsonProperty("order", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int Order { get; }
        /// <summary>
        /// Left out when it equals the enum default, and filled with that default when absent on
        /// read.
        /// </summary>
        [JsonProperty("compareWinCondition", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public CharacterStatCompareWinningCondition CompareWinningCondition { get; init; }
        /// <summary>
        /// Only the field holding a value is written; the other three are null and skipped.
        /// </summary>
        [JsonProperty("integerValue", NullValueHandling = NullValueHandling.Ignore)]
        private int? _integerValue;
        [JsonProperty("decimalValue", NullValueHandling = NullValueHandling.Ignore)]
        private double? _decimalValue;
        [JsonProperty("dateValue", NullValueHandling = NullValueHandling.Ignore)]
        private DateTime? _dateValue;
        [JsonProperty("durationValue", NullValueHandling = NullValueHandling.Ignore)]
        private TimeSpan? _durationValue;
        [JsonIgnore]
        public object Value
        {
            get
            {
                // Checked in a fixed order, so if more than one field were set, the integer would
                // win.
                if (_integerValue != null)
                    return _integerValue;
                if (_decimalValue != null)
                    return _decimalValue;
                if (_dateValue != null)
                    return _dateValue;
                if (_durationValue != null)
                    return _durationValue;
                return null;
            }
        }

        public CharacterStatMapping(string id, string category, string displayName, object value, int order = 0)
        {
            ID = id ?? throw new ArgumentNullException(nameof(id));
            Category = category ?? throw new ArgumentNullException(nameof(category));
            DisplayName = displayName ?? throw new ArgumentNullException(nameof(displayName));
            this.Order = order;
            // A null value is allowed and leaves every field empty, so Value is null. Only the
            // exact types int, double, DateTime and TimeSpan match; for example, a boxed 5L or
            // 1.5f matches none of the patterns and throws.
            if (value != null)
            {
                if (value is int intValue)
                    _integerValue = intValue;
                else if (value is double doubleValue)
                    _decimalValue = doubleValue;
                else if (value is DateTime dateValue)
                    _dateValue = dateValue;
                else if (value is TimeSpan spanValue)
                    _durationValue = spanValue;
                else
                    throw new ArgumentException($"Value type {value.GetType().FullName} is invalid for character stat mapping.", nameof(value));
            }
        }

        public int CompareTo(CharacterStatMapping other)
        {
            // A null other is accepted and compared as a missing value, while a different ID
            // throws.
            if (other != null && other.ID != ID)
                throw new ArgumentException("Only stats with same ID can be compared", nameof(other));

            // None makes every comparison a tie before any value is looked at.
            if (CompareWinningCondition == CharacterStatCompareWinningCondition.None)
                return 0;
            if (Value == null)
            {
                // The comparison is handed to the other side and negated, so it uses that side's
                // winning condition. For example, with Greater, other 5 against this null compares
                // 5 with 0, gives 1, and this returns -1.
                if (other?.Value != null)
                    return -other.CompareTo(this);
                // if both are null, it's tie
                return 0;
            }

            // A missing or differently typed value on the other side falls back to default: 0,
            // 0.0, DateTime.MinValue or TimeSpan.Zero. For example, with Greater, 5 against a
            // null value compares 5 with 0 and wins.
            if (_integerValue.HasValue)
                return DoCompareToWithWinningCondition(_integerValue.Value, other?._integerValue ?? default);
            if (_decimalValue.HasValue)
                return DoCompareToWithWinningCondition(_decimalValue.Value, other?._decimalValue ?? default);
            if (_dateValue.HasValue)
                return DoCompareToWithWinningCondition(_dateValue.Value, other?._dateValue ?? default);
            if (_durationValue.HasValue)
                return DoCompareToWithWinningCondition(_durationValue.Value, other?._durationValue ?? default);

            return 0;
        }

        /// <summary>
        /// Lesser flips the natural ordering. For example, 3 against 7 gives -1, which is
        /// negated to 1, so the lower value wins.
        /// </summary>
        private int DoCompareToWithWinningCondition<TValue>(TValue thisValue, TValue otherValue) where TValue : IComparable<TValue>
        {
            int comparison = thisValue.CompareTo(otherValue);
            // Any condition other than Greater or Lesser gives a tie.
            return CompareWinningCondition switch
            {
                CharacterStatCompareWinningCondition.Greater => comparison,
                CharacterStatCompareWinningCondition.Lesser => -comparison,
                _ => 0,
            };
        }
    }
}
