using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// A filter used when searching for clans
    /// </summary>
    public sealed class ClanSearchFilter : PaginationFilter, IEquatable<ClanSearchFilter>, ICloneable
    {
        #region Fields
        /// <summary>
        /// Default max allowed clan name filter length
        /// </summary>
        public const int MaxNameLength = 25;
        /// <summary>
        /// Default max allowed clan id filter length
        /// </summary>
        public const int MaxIdLength = 36;
        /// <summary>
        /// Default sorting that will be used on search if none is specified
        /// </summary>
        public const ClanSort DefaultSort = ClanSort.CreatedDateDesc;
        private string _id;
        private string _name;
        #endregion

        #region Properties and indexers
        /// <summary>
        /// Name filter for the search (case insensitive).<br />
        /// Filter will use fuzzy search logic internally.
        /// </summary>
        /// <value>Case insensitive clan name. Can be an empty string or <see langword="null"/> if not filtering by name.</value>
        [MaxLength(MaxNameLength)]
        public string Name
        {
            // Stored trimmed of leading '[' and trailing ']' and spaces, so "[ABC] " becomes
            // "ABC", and whitespace-only input becomes null.
            get => _name;
            set
            {
                // strip [ and ] from name
                _name = string.IsNullOrWhiteSpace(value) ? null :
                    value.TrimStart('[', ' ').TrimEnd(']', ' ');
            }
        }
        /// <summary>
        /// Regions filter for the search. 
        /// </summary>
        public StalcraftRegion Regions { get; set; }
        /// <summary>
        /// Factions filter for the search. 
        /// </summary>
        public StalcraftFaction Factions { get; set; }
        /// <summary>
        /// Recruitment states for the search. 
        /// </summary>
        public ClanRecruitment Recruitment { get; set; }
        /// <summary>
        /// Languages filter for the search
        /// </summary>
        public ClanLanguage Languages { get; set; }
        /// <summary>
        /// Sorting parameter for the result
        /// </summary>
        public ClanSort Sort { get; set; }
        /// <summary>
        /// Activity filter for the search
        /// </summary>
        public ClanActivity Activities { get; set; }
        /// <summary>
        /// Clan ID to filter for
        /// </summary>
        [MaxLength(MaxIdLength)]
        public string ID
        {
            get => _id;
            set
            {
                // Whitespace-only IDs become null so the query builder and equality treat them the
                // same as "no ID filter".
                _id = string.IsNullOrWhiteSpace(value) ? null :
                    value.Trim();
            }
        }
        /// <summary>
        /// Edited state flag of clans to filter for
        /// </summary>
        public bool? Edited { get; set; }
        /// <summary>
        /// Whether to include banned clans in the search;
        /// </summary>
        /// <remarks>
        /// Endpoints that do not support use of this filter will ignore it. <br />
        /// Clan author or clan member is considered admin. <br />
        /// For <see cref="IClanClient"/>: only bot in control of clan is considered admin
        /// </remarks>
        public bool IncludeBanned { get; set; }
        #endregion

        #region Properties and indexers - readonly
        /// <summary>
        /// Name filter with all RegEx-prohibited characters escaped
        /// </summary>
        public string RegexEscapedName
        {
            get
            {
                // Null means no name filter; callers building a regex must handle null rather than
                // an empty pattern.
                if (Name is null)
                    return null;
                return Regex.Escape(Name);
            }
        }

        /// <summary>
        /// Whether the filter will filter by region
        /// </summary>
        public bool IsFilteringRegions => Regions != StalcraftRegion.All && Regions != 0;

        /// <summary>
        /// Whether the filter will filter by faction
        /// </summary>
        public bool IsFilteringFactions => Factions != StalcraftFaction.All && Factions != 0;

        /// <summary>
        /// Whether the filter will filter by recruitment state
        /// </summary>
        public bool IsFilteringRecruitment => Recruitment != ClanRecruitment.Any && Recruitment != 0;

        /// <summary>
        /// Whether the filter will filter by languages
        /// </summary>
        public bool IsFilteringLanguages => Languages != ClanLanguageExtensions.All && Languages != 0;

        /// <summary>
        /// Whether the filter will filter by activities
        /// </summary>
        public bool IsFilteringActivities => Activities != ClanActivity.All && Activities != 0;
        #endregion

        #region Methods
        /// <inheritdoc/>
        protected override void OnBuildingQueryString(IList<QueryStringParam> queryParams)
        {
            // ID is sent first under the lowercase key "id", while every other key uses the
            // property name as written, so the casing differs between keys.
            if (!string.IsNullOrWhiteSpace(ID))
                queryParams.Add(new QueryStringParam("id", ID));
            // The setter already turns whitespace-only input into null, so this check only skips a
            // null or empty name.
            if (!string.IsNullOrWhiteSpace(Name))
                queryParams.Add(new QueryStringParam(nameof(Name), Name));
            // A value of 0 or All means "any", so neither is sent; a server should read a missing
            // key as no restriction.
            if (IsFilteringRegions)
                queryParams.Add(new QueryStringParam(nameof(Regions), (int)Regions));
            if (IsFilteringFactions)
                queryParams.Add(new QueryStringParam(nameof(Factions), (int)Factions));
            if (IsFilteringRecruitment)
                queryParams.Add(new QueryStringParam(nameof(Recruitment), (int)Recruitment));
            // Languages and Activities are cast to long rather than int, so their flag values may
            // use bits above 31 and must not be narrowed here.
            if (IsFilteringLanguages)
                queryParams.Add(new QueryStringParam(nameof(Languages), (long)Languages));
            if (IsFilteringActivities)
                queryParams.Add(new QueryStringParam(nameof(Activities), (long)Activities));
            // Only a non-default Sort is sent; if Sort is left at its default value, no sort key
            // is added.
            if (Sort != default)
                queryParams.Add(new QueryStringParam(nameof(Sort), Sort.ToStringFast()));
            // Only a set value is sent; null means "edited or not", so it must not be turned into
            // false.
            if (Edited.HasValue)
                queryParams.Add(new QueryStringParam(nameof(Edited), Edited));
        }
        #endregion

        #region Equality
        public override bool Equals(object obj) => Equals(obj as ClanSearchFilter);
        /// <inheritdoc/>
        public bool Equals(ClanSearchFilter other)
        {
            // IncludeBanned takes part in equality even though it never adds a query parameter, so
            // two filters that build the same query string can still be unequal.
            return other is not null
                && this.Skip == other.Skip
                && this.Limit == other.Limit
                && this.Name == other.Name
                && this.Regions == other.Regions
                && this.Factions == other.Factions
                && this.Recruitment == other.Recruitment
                && this.Languages == other.Languages
                && this.Sort == other.Sort
                && this.Activities == other.Activities
                && this.ID == other.ID
                && this.Edited == other.Edited
                && this.IncludeBanned == other.IncludeBanned;
        }

        /// <summary>
        /// Must hash exactly the fields compared in Equals; adding a property to one without the
        /// other breaks dictionary and set lookups.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hash = new HashCode();
            hash.Add(Skip);
            hash.Add(Limit);
            hash.Add(Name);
            hash.Add(Regions);
            hash.Add(Factions);
            hash.Add(Recruitment);
            hash.Add(Languages);
            hash.Add(Sort);
            hash.Add(Activities);
            hash.Add(ID);
            hash.Add(Edited);
            hash.Add(IncludeBanned);
            return hash.ToHashCode();
        }
        #endregion

        #region Cloning
        /// <inheritdoc/>
        public object Clone()
        {
            // Name and ID pass through their setters again, which is harmless because the stored
            // values are already trimmed and the trimming gives the same result a second time.
            return new ClanSearchFilter()
            {
                Name = this.Name,
                ID = this.ID,
                Activities = this.Activities,
                Edited = this.Edited,
                IncludeBanned = this.IncludeBanned,
                Factions = this.Factions,
                Languages = this.Languages,
                Limit = this.Limit,
                Skip = this.Skip,
                Sort = this.Sort,
                Recruitment = this.Recruitment,
                Regions = this.Regions
            };
        }
        #endregion

        #region Operators
        /// <summary>
        /// Goes through EqualityComparer so a null on either side is handled without calling Equals
        /// on a null reference.
        /// </summary>
        public static bool operator ==(ClanSearchFilter left, ClanSearchFilter right) => EqualityComparer<ClanSearchFilter>.Default.Equals(left, right);
        public static bool operator !=(ClanSearchFilter left, ClanSearchFilter right) => !(left == right);
        #endregion
    }
}
