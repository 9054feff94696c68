using System.ComponentModel.DataAnnotations;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities;
using System.Text.RegularExpressions;

#nullable enable

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents an advanced character search filter.</summary>
    public sealed class CharacterSearchFilter : PaginationFilter, ICloneable, IEquatable<CharacterSearchFilter>
    {
        /// <summary></summary>
        public const int MaxNameLength = 16;
        /// <summary></summary>
        public const CharacterSort DefaultSort = CharacterSort.NameAsc;

        /// <inheritdoc cref="FilterBase.MaxLimit"/>
        public override int MaxLimit => 30;

        /// <summary>
        /// The setter normalizes whitespace-only input to null, so Name is either null or trimmed.
        /// </summary>
        private string? _name;
        /// <summary>Name of the character.</summary>
        [MaxLength(MaxNameLength)]
        public string? Name 
        {
            get => _name;
            // Trimming here keeps equality and the query string free of surrounding spaces.
            set => _name = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }
        /// <summary>Regions of the characters.</summary>
        public StalcraftRegion Regions { get; set; }
        /// <summary>Minimum number of character's name changes in-game.</summary>
        public int MinNameChanges { get; set; }
        /// <summary>Minimum number of character's faction changes in-game.</summary>
        public int MinFactionChanges { get; set; }
        /// <summary>Minimum number of entering and/or leaving clan changes in-game.</summary>
        public int MinClanChanges { get; set; }
        /// <summary>Sorting of the characters.</summary>
        public CharacterSort Sort { get; set; }

        /// <summary>Name in a Regex-escaped format.</summary>
        public string? RegexEscapedName
        {
            get
            {
                // Escaping lets a name containing regex symbols be matched literally.
                if (this.Name == null)
                    return null;
                return Regex.Escape(this.Name);
            }
        }

        /// <summary>Indicates if this filter usees <see cref="Regions"/> property to filter values.</summary>
        public bool IsFilteringRegions => this.Regions != StalcraftRegion.All && this.Regions != default;
            
        /// <summary>Creates new instance of <see cref="CharacterSearchFilter"/>.</summary>
        public CharacterSearchFilter()
        {
            // Default page size of 25, below the MaxLimit of 30.
            this.Limit = 25;
        }

        /// <inheritdoc/>
        protected override void OnBuildingQueryString(IList<QueryStringParam> queryParams)
        {
            // Only non-default values are written, which keeps the query string short for a
            // default filter.
            if (!string.IsNullOrWhiteSpace(this.Name))
                queryParams.Add(new QueryStringParam(nameof(this.Name), this.Name));
            // All and the unset value both mean no region restriction, so neither is written.
            if (this.IsFilteringRegions)
                queryParams.Add(new QueryStringParam(nameof(this.Regions), (int)this.Regions));
            if (this.MinNameChanges > 0)
                queryParams.Add(new QueryStringParam(nameof(this.MinNameChanges), this.MinNameChanges));
            if (this.MinFactionChanges > 0)
                queryParams.Add(new QueryStringParam(nameof(this.MinFactionChanges), this.MinFactionChanges));
            if (this.MinClanChanges > 0)
                queryParams.Add(new QueryStringParam(nameof(this.MinClanChanges), this.MinClanChanges));
            // Sort is written only when not the enum default; ToStringFast gives its name.
            if (this.Sort != default)
                queryParams.Add(new QueryStringParam(nameof(this.Sort), this.Sort.ToStringFast()));
            // Base parameters such as paging are added after the filter's own.
            base.OnBuildingQueryString(queryParams);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj) => this.Equals(obj as CharacterSearchFilter);
        /// <inheritdoc/>
        public bool Equals(CharacterSearchFilter other)
            => other != null
            && this.Skip == other.Skip
            && this.Limit == other.Limit
            && this.Name == other.Name
            && this.Regions == other.Regions 
            && this.Sort == other.Sort
            && this.MinNameChanges == other.MinNameChanges
            && this.MinFactionChanges == other.MinFactionChanges
            && this.MinClanChanges == other.MinClanChanges;
        /// <inheritdoc/>
        public override int GetHashCode()
            => HashCode.Combine(this.Skip, this.Limit, this.Name, this.Regions, this.Sort, this.MinNameChanges, this.MinFactionChanges, this.MinClanChanges);
        /// <inheritdoc/>
        public object Clone()
            => new CharacterSearchFilter
            {
                Skip = this.Skip,
                Limit = this.Limit,
                Name = this.Name,
                Regions = this.Regions,
                Sort = this.Sort,
                MinNameChanges = this.MinNameChanges,
                MinFactionChanges = this.MinFactionChanges,
                MinClanChanges = this.MinClanChanges
            };

        /// <summary>Checks if two <see cref="CharacterSearchFilter"/> are equal.</summary>
        /// <param name="left">Left instance.</param>
        /// <param name="right">Right instance.</param>
        /// <returns><c>true</c> if <paramref name="left"/> and <paramref name="right"/> are equal, <c>false</c> otherwise.</returns>
        public static bool operator ==(CharacterSearchFilter left, CharacterSearchFilter right) => EqualityComparer<CharacterSearchFilter>.Default.Equals(left, right);
        /// <summary>Checks if two <see cref="CharacterSearchFilter"/> are not equal.</summary>
        /// <param name="left">Left instance.</param>
        /// <param name="right">Right instance.</param>
        /// <returns><c>true</c> if <paramref name="left"/> and <paramref name="right"/> are not equal, <c>false</c> otherwise.</returns>
        public static bool operator !=(CharacterSearchFilter left, CharacterSearchFilter right) => !(left == right);
    }
}
