/*
 * Describes a pagination filter for emission queries by region flags, optional start-time bounds
 * and sort order, capped at 25 results per page. The constructor starts the page size at that cap.
 * OnBuildingQueryString adds a parameter only when a value differs from its default. Equality,
 * hashing and Clone all cover the same six values, so a clone compares equal to its source.
 */
using QuareRix.StalcraftClan.Utilities;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.Emissions
{
    /// <summary>Data needed for filtering results of emissions</summary>
    public sealed class EmissionSearchFilter : PaginationFilter, IEquatable<EmissionSearchFilter>, ICloneable
    {
        /// <summary>Default sort order of emissions</summary>
        public const SortOrder DefaultSort = SortOrder.Descending;

        /// <inheritdoc/>
        public override int MaxLimit => 25;

        /// <summary>
        /// Starts at All, and the setter turns zero into All, so this field never holds zero.
        /// </summary>
        private StalcraftRegion _regions = StalcraftRegion.All;
        /// <summary>Regions filter; only return emissions for given regions</summary>
        public StalcraftRegion Regions
        {
            get => _regions;
            set
            {
                // Zero means no region selected; mapping it to All makes IsFilteringRegions false,
                // so no region parameter is sent.
                _regions = (int)value == 0 ? StalcraftRegion.All : value;
            }
        }

        /// <summary>Time filter; only return emissions that started after this time</summary>
        public UnixTimestamp? After { get; set; }
        /// <summary>Time filter; only return emissions that started before this time</summary>
        public UnixTimestamp? Before { get; set; }

        /// <summary>If regions search filter is being used</summary>
        public bool IsFilteringRegions => (int)Regions != 0 && Regions != StalcraftRegion.All;

        /// <summary>Sort order of emissions</summary>
        public SortOrder Sort { get; set; } = SortOrder.Descending;

        /// <summary>Creates new <see cref="EmissionSearchFilter" /> for page 1</summary>
        public EmissionSearchFilter()
        {
            // A new filter asks for a full page, MaxLimit (25) items.
            this.Limit = this.MaxLimit;
        }

        /// <inheritdoc/>
        protected override void OnBuildingQueryString(IList<QueryStringParam> queryParams)
        {
            // Regions go out as their combined integer flags value, for example EU plus another
            // region as one number; All is left out.
            if (IsFilteringRegions)
                queryParams.Add(new QueryStringParam(nameof(Regions), (int)Regions));
            if (After is not null)
                queryParams.Add(new QueryStringParam(nameof(After), (UnixTimestamp)After));
            if (Before is not null)
                queryParams.Add(new QueryStringParam(nameof(Before), (UnixTimestamp)Before));
            // Descending is the default and is never written, so only other sort orders appear, by
            // name.
            if (Sort != SortOrder.Descending)
                queryParams.Add(new QueryStringParam(nameof(Sort), Sort.ToStringFast()));
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            return Equals(obj as EmissionSearchFilter);
        }

        /// <inheritdoc/>
        public bool Equals(EmissionSearchFilter? other)
        {
            // Skip and Limit come from the base class; After and Before compare through Nullable
            // equality, so two unset bounds count as equal.
            return other is not null &&
                   Skip == other.Skip &&
                   Limit == other.Limit &&
                   Regions == other.Regions &&
                   After.Equals(other.After) &&
                   Before.Equals(other.Before) &&
                   Sort == other.Sort;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return HashCode.Combine(Skip, Limit, Regions, After, Before, Sort);
        }

        /// <inheritdoc/>
        public object Clone()
        {
            // Regions passes through the setter again, but the copied value is never zero, so it
            // is kept unchanged.
            return new EmissionSearchFilter()
            {
                After = this.After,
                Before = this.Before,
                Limit = this.Limit,
                Skip = this.Skip,
                Regions = this.Regions,
                Sort = this.Sort
            };
        }

        /// <inheritdoc/>
        public static bool operator ==(EmissionSearchFilter left, EmissionSearchFilter right) => EqualityComparer<EmissionSearchFilter>.Default.Equals(left, right);
        /// <inheritdoc/>
        public static bool operator !=(EmissionSearchFilter left, EmissionSearchFilter right) => !(left == right);
    }
}
