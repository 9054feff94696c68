namespace QuareRix.StalcraftClan.Emissions
{
    /// <summary>Timer used for counting emission events</summary>
    public sealed class EmissionTimer
    {
        /// <summary>Total emission duration, from warmup to safety</summary>
        public static TimeSpan TotalDuration { get; } = TimeSpan.FromMinutes(4);
        /// <summary>Time from emission start until the damage phase</summary>
        public static TimeSpan DefaultTimeTillDamage { get; } = TimeSpan.FromMinutes(2);
        /// <summary>Time from emission start until the lethal phase</summary>
        public static TimeSpan DefaultTimeTillDeadly { get; } = TimeSpan.FromMinutes(3);
        /// <summary>Time from emission start until the safe phase</summary>
        public static TimeSpan DefaultTimeTillSafe { get; } = TimeSpan.FromMinutes(3.75);

        /// <summary>Duration for which artifacts spawn chance is boosted after emission end</summary>
        public static TimeSpan ArtifactSpawnBoostDuration { get; } = TimeSpan.FromMinutes(30);

        /// <summary>Duration of warmup phase</summary>
        public static TimeSpan WarmupDuration => DefaultTimeTillDamage;
        /// <summary>Duration of damage phase</summary>
        public static TimeSpan DamagingDuration => DefaultTimeTillDeadly - DefaultTimeTillDamage;
        /// <summary>Duration of leathal phase</summary>
        public static TimeSpan DeadlyDuration => DefaultTimeTillSafe - DefaultTimeTillDeadly;
        /// <summary>Duration of safe phase</summary>
        public static TimeSpan SafeDuration => TotalDuration - DefaultTimeTillSafe;

        /// <summary>When the emission started</summary>
        public DateTime StartTime { get; }
        /// <summary>When the emission will end</summary>
        public DateTime EndTime { get; }
        /// <summary>When the damage phase will begin</summary>
        public DateTime DamagingAt { get; }
        /// <summary>When the lethal phase will begin</summary>
        public DateTime DeadlyAt { get; }
        /// <summary>When the safe phase will begin</summary>
        public DateTime SafeAt { get; }
        /// <summary>If currently there is emission; <see langword="false"/> if awaiting next emission</summary>
        public bool IsNow => DateTime.UtcNow is var utc && utc>= StartTime && utc < EndTime;
        /// <summary>If currently it's damage phase of emission</summary>
        public bool IsDamaging => DateTime.UtcNow >= DamagingAt && !IsSafe;
        /// <summary>If currently it's lethal phase of emission</summary>
        public bool IsDeadly => DateTime.UtcNow >= DeadlyAt && !IsSafe;
        /// <summary>If currently it's safe phase of emission</summary>
        public bool IsSafe => DateTime.UtcNow >= SafeAt;
        /// <summary>When the artifact spawn boosted period will end</summary>
        public DateTime ArtifactsSpawnBoostEnd { get; }
        /// <summary>If artifact spawn rate is currently boosted by emission end</summary>
        public bool IsArtifactsSpawnBoosted => DateTime.UtcNow >= EndTime && DateTime.UtcNow < ArtifactsSpawnBoostEnd;

        /// <summary>Creates new <see cref="EmissionTimer"/></summary>
        /// <param name="startTime">When the emission started</param>
        public EmissionTimer(DateTime startTime)
            : this(startTime, startTime.Add(TotalDuration)) { }

        /// <summary>
        /// Phase start times are measured from startTime, while the artifact boost end is measured
        /// from endTime. With a start of 12:00: damage at 12:02, deadly at 12:03, safe at 12:03:45,
        /// end at 12:04, boost ends at 12:34.
        /// </summary>
        private EmissionTimer(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
            DamagingAt = startTime.Add(DefaultTimeTillDamage);
            DeadlyAt = startTime.Add(DefaultTimeTillDeadly);
            SafeAt = startTime.Add(DefaultTimeTillSafe);
            ArtifactsSpawnBoostEnd = endTime.Add(ArtifactSpawnBoostDuration);
        }
    }
}
