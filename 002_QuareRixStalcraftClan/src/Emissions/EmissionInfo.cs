using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Emissions
{
    /// <summary>Represents an emission</summary>
    public sealed class EmissionInfo : IEquatable<EmissionInfo>
    {
        /// <summary>Default duration of an emission</summary>
        public static TimeSpan DefaultDuration { get; } = TimeSpan.FromMinutes(4);

        /// <summary>Region for which this emission is</summary>
        [JsonProperty("region")]
        public StalcraftRegion Region { get; }
        /// <summary>When this emission started</summary>
        [JsonProperty("startTimestamp")]
        public DateTime StartTimestamp { get; }
        /// <summary>When this emission ended; <see langword="null"/> if this emission is ongoing</summary>
        [JsonProperty("endTimestamp", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? EndTimestamp { get; }

        /// <summary>Time since the last emission; zero if ongoing</summary>
        [JsonIgnore]
        public TimeSpan TimeSinceLastEmission => EndTimestamp != null ? DateTime.UtcNow - EndTimestamp.Value : TimeSpan.Zero;
        /// <summary>Duration of this emission</summary>
        [JsonIgnore]
        public TimeSpan Duration => (EndTimestamp ?? DateTime.UtcNow) - StartTimestamp;

        /// <summary>
        /// The local time is cached on first read, so a later change to the machine time zone does
        /// not affect an instance that has already been read.
        /// </summary>
        private DateTime? _localStartTimestamp;
        /// <summary>Roughly when this emission started, in current local timezone</summary>
        [JsonIgnore]
        public DateTime LocalStartTimestamp => _localStartTimestamp ?? (_localStartTimestamp = StartTimestamp.ToLocalTime()).Value;

        /// <summary>Creates new <see cref="EmissionInfo"/></summary>
        /// <param name="region">Region for which this emission is</param>
        /// <param name="startTimestamp">When this emission started</param>
        public EmissionInfo(StalcraftRegion region, DateTime startTimestamp)
        {
            this.Region = region;
            this.StartTimestamp = startTimestamp;
        }

        /// <summary>Creates new <see cref="EmissionInfo"/></summary>
        /// <param name="region">Region for which this emission is</param>
        /// <param name="startTimestamp">When this emission started</param>
        /// <param name="endTimestamp">When this emission ended; <see langword="null"/> if not finished</param>
        [JsonConstructor]
        [System.Text.Json.Serialization.JsonConstructor]
        public EmissionInfo(StalcraftRegion region, DateTime startTimestamp, DateTime? endTimestamp)
            : this(region, startTimestamp)
        {
            this.EndTimestamp = endTimestamp;
        }

        /// <summary>Checks how long has passed between this emission and another emission</summary>
        /// <param name="previousEmission">Another emission</param>
        /// <returns>Duration between emissions</returns>
        /// <exception cref="ArgumentNullException"><paramref name="previousEmission"/> cannot be <see langword="null"/></exception>
        public TimeSpan TimeBetween(EmissionInfo previousEmission)
        {
            // A null argument throws instead of returning a zero gap.
            if (previousEmission is null)
                throw new ArgumentNullException(nameof(previousEmission));

            // if this emission is before this other one, just reverse the lookup
            if (previousEmission.StartTimestamp > this.StartTimestamp)
                return previousEmission.TimeBetween(this);
            // The earlier emission's end is taken from the fixed timer duration, not from its
            // stored EndTimestamp. For example, starts at 12:00 and 12:30 give 12:30 minus 12:04,
            // which is 26 minutes.
            DateTime otherEnd = new EmissionTimer(previousEmission.StartTimestamp).EndTime;
            return StartTimestamp - otherEnd;
        }

        /// <summary>Checks if this emission was happening at a specific time</summary>
        /// <param name="timestamp">Time to check emission at</param>
        /// <returns><see langword="true"/> if this emission was happening at given time</returns>
        public bool WasHappeningAt(DateTime timestamp)
        {
            // Both bounds are inclusive and use the timer's computed end; the stored EndTimestamp
            // is not used.
            return this.StartTimestamp <= timestamp
                && new EmissionTimer(this.StartTimestamp).EndTime >= timestamp;
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return Equals(obj as EmissionInfo);
        }

        /// <inheritdoc/>
        public bool Equals(EmissionInfo? other)
        {
            // Equality needs all three fields to match, so an ongoing emission never equals the
            // same emission once it has finished.
            return other is not null
                && this.Region == other.Region
                && this.StartTimestamp == other.StartTimestamp
                && this.EndTimestamp == other.EndTimestamp;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash uses the same fields as Equals, which keeps hashing consistent with
            // equality.
            return HashCode.Combine(Region, StartTimestamp, EndTimestamp);
        }

        /// <inheritdoc/>
        public static bool operator ==(EmissionInfo? left, EmissionInfo? right)
        {
            return EqualityComparer<EmissionInfo>.Default.Equals(left, right);
        }

        /// <inheritdoc/>
        public static bool operator !=(EmissionInfo? left, EmissionInfo? right)
        {
            return !(left == right);
        }
    }
}
