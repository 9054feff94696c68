/*
 * Defines a fixed set of eight character leaderboard categories as a value type. Each instance
 * carries a category ID, a related stat code and a display name, and equality rests on the ID
 * alone. String lookups map the known IDs onto the static instances. Ranking drops duplicate
 * characters, orders them by the stats field that belongs to the category, highest first, and
 * numbers them from 1. The ID strings are repeated in every switch, so adding a category means
 * changing each switch, the static properties, the attributes and the _all array together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>
    /// Each attribute lists a category's ID, static property name, related stat code and display
    /// name, plus the name of the stats member it ranks by, which is the same member that
    /// OrderEntries and GetValueSelector read.
    /// </summary>
    [GenerateLeaderboardCategory("top-kills", "TopKills", "kil",
        "Most Notorious Killers", "Kills")]
    [GenerateLeaderboardCategory("top-killstreak", "TopKillstreak", "max-kil-ser",
        "Longest Killing Sprees", "LongestKillstreak")]
    [GenerateLeaderboardCategory("top-deliveries", "TopDeliveries", "tpacks-delivered",
        "Best FedEx Runners", "PackagesDelivered")]
    [GenerateLeaderboardCategory("top-whales", "TopWhales", "max-mon-amo",
        "Richest Whales", "MaxMoneyCollected")]
    [GenerateLeaderboardCategory("top-onfoot-travel", "TopOnFootTravellers", "dis-on-foo",
        "Forrest Gump Contenders", "DistanceTravelledOnFoot")]
    [GenerateLeaderboardCategory("top-artifacts", "TopArtifactHunters", "art-col",
        "Luckiest Artifact Hunters", "ArtifactsCollected")]
    [GenerateLeaderboardCategory("top-suicides", "TopQuitters", "suicides",
        "Biggest Quitters", "Suicides")]
    [GenerateLeaderboardCategory("top-deaths", "TopDeaths", "dea",
        "Death Screen Watchers", "Deaths")]
    public struct CharacterLeaderboardCategory : IEquatable<CharacterLeaderboardCategory>
    {
        public string ID { get; }
        /// <summary>
        /// This is a separate stat code, not the category ID; for example, TopKills pairs
        /// "top-kills" with "kil".
        /// </summary>
        public string RelatedStatID { get; }
        public string DisplayName { get; }

        /// <summary>
        /// Because the constructor is private, the only non-default instances are the eight static
        /// properties. A default instance, with all three strings null, can still exist, and
        /// TryFindByID returns one on failure.
        /// </summary>
        private CharacterLeaderboardCategory(string id, string relatedStatID, string displayName)
        {
            this.ID = id;
            this.RelatedStatID = relatedStatID;
            this.DisplayName = displayName;
        }

        /// <summary>
        /// Ranks the entries for this category and keys them by position. If three distinct
        /// characters have 10, 30 and 20 kills under TopKills, the result is {1: 30-kill entry, 2:
        /// 20-kill entry, 3: 10-kill entry}. Ties still get distinct consecutive numbers, in input
        /// order, because LINQ's ordering is stable.
        /// </summary>
        public IReadOnlyDictionary<int, LeaderboardCharacterInfo> SortAndAssignNumbers(IEnumerable<LeaderboardCharacterInfo> entries)
        {
            entries = OrderEntries(this, entries);
            int index = 0;
            // The pre-increment makes the first key 1 rather than 0. Each element gets a fresh
            // counter value as ToDictionary enumerates, so keys can never collide.
            return entries.ToDictionary(_ => ++index);
        }

        /// <summary>
        /// A boxed comparison goes through == and therefore reaches the ID-only Equals below.
        /// </summary>
        public override bool Equals(object? obj)
            => obj is CharacterLeaderboardCategory other && other == this;
        /// <summary>
        /// Only ID is compared, so RelatedStatID and DisplayName play no part in equality.
        /// </summary>
        public bool Equals(CharacterLeaderboardCategory other)
            => this.ID == other.ID;
        /// <summary>
        /// Hashes the same single field that Equals compares, keeping equal instances in the same
        /// bucket.
        /// </summary>
        public override int GetHashCode()
            => HashCode.Combine(this.ID);

        public static bool operator ==(CharacterLeaderboardCategory left, CharacterLeaderboardCategory right)
            => left.Equals(right);
        public static bool operator !=(CharacterLeaderboardCategory left, CharacterLeaderboardCategory right)
            => !(left == right);

        #region find & check
        public static CharacterLeaderboardCategory FindByID(string categoryID)
        {
            // The ID is trimmed, so " top-kills " resolves, but matching is case-sensitive. An
            // unknown ID throws ArgumentException, and a null ID throws at Trim.
            categoryID = categoryID.Trim();

            return categoryID switch
            {
                "top-kills" => CharacterLeaderboardCategory.TopKills,
                "top-killstreak" => CharacterLeaderboardCategory.TopKillstreak,
                "top-deliveries" => CharacterLeaderboardCategory.TopDeliveries,
                "top-whales" => CharacterLeaderboardCategory.TopWhales,
                "top-onfoot-travel" => CharacterLeaderboardCategory.TopOnFootTravellers,
                "top-artifacts" => CharacterLeaderboardCategory.TopArtifactHunters,
                "top-suicides" => CharacterLeaderboardCategory.TopQuitters,
                "top-deaths" => CharacterLeaderboardCategory.TopDeaths,
                _ => throw new ArgumentException($"Unsupported character leaderboard category {categoryID}.")
            };
        }

        /// <summary>
        /// The non-throwing form of FindByID: a null or unknown ID returns false together with a
        /// default instance whose strings are null.
        /// </summary>
        public static bool TryFindByID(string categoryID, out CharacterLeaderboardCategory result)
        {
            // This guard is needed because Trim below would throw on null.
            if (categoryID is null)
            {
                result = default;
                return false;
            }

            categoryID = categoryID.Trim();

            switch (categoryID)
            {
                case "top-kills":
                    result = CharacterLeaderboardCategory.TopKills;
                    return true;
                case "top-killstreak":
                    result = CharacterLeaderboardCategory.TopKillstreak;
                    return true;
                case "top-deliveries":
                    result = CharacterLeaderboardCategory.TopDeliveries;
                    return true;
                case "top-whales":
                    result = CharacterLeaderboardCategory.TopWhales;
                    return true;
                case "top-onfoot-travel":
                    result = CharacterLeaderboardCategory.TopOnFootTravellers;
                    return true;
                case "top-artifacts":
                    result = CharacterLeaderboardCategory.TopArtifactHunters;
                    return true;
                case "top-suicides":
                    result = CharacterLeaderboardCategory.TopQuitters;
                    return true;
                case "top-deaths":
                    result = CharacterLeaderboardCategory.TopDeaths;
                    return true;
                default:
                    result = default;
                    return false;
            }
        }

        /// <summary>
        /// Applies the same trimmed, case-sensitive match as FindByID but returns a bool. Unlike
        /// TryFindByID it has no null guard, so a null ID throws.
        /// </summary>
        public static bool IsSupported(string categoryID)
        {
            categoryID = categoryID.Trim();
            return categoryID switch
            {
                "top-kills" => true,
                "top-killstreak" => true,
                "top-deliveries" => true,
                "top-whales" => true,
                "top-onfoot-travel" => true,
                "top-artifacts" => true,
                "top-suicides" => true,
                "top-deaths" => true,
                _ => false
            };
        }
        #endregion

        #region selectors
        /// <summary>
        /// Sorting is deferred until the result is enumerated. The switch, however, runs at once,
        /// so an unknown category, including a default instance, throws on this call.
        /// </summary>
        public static IOrderedEnumerable<LeaderboardCharacterInfo> OrderEntries(CharacterLeaderboardCategory category, IEnumerable<LeaderboardCharacterInfo> entries)
        {
            // When the same character ID appears more than once, only its first occurrence is
            // kept, so one character cannot take two ranks.
            entries = entries.DistinctBy(e => e.ID);
            return category.ID switch
            {
                "top-kills" => entries.OrderByDescending(c => c.LatestStats.Kills),
                "top-killstreak" => entries.OrderByDescending(c => c.LatestStats.LongestKillstreak),
                "top-deliveries" => entries.OrderByDescending(c => c.LatestStats.PackagesDelivered),
                "top-whales" => entries.OrderByDescending(c => c.LatestStats.MaxMoneyCollected),
                "top-onfoot-travel" => entries.OrderByDescending(c => c.LatestStats.DistanceTravelledOnFoot),
                "top-artifacts" => entries.OrderByDescending(c => c.LatestStats.ArtifactsCollected),
                "top-suicides" => entries.OrderByDescending(c => c.LatestStats.Suicides),
                "top-deaths" => entries.OrderByDescending(c => c.LatestStats.Deaths),
                _ => throw new ArgumentException($"Unsupported character leaderboard category {category.ID}.")
            };
        }

        /// <summary>
        /// Returns the category's stats field boxed as object, for callers that read the value
        /// shown for a rank rather than sort by it. It takes a raw ID, trims it and matches it
        /// case-sensitively.
        /// </summary>
        public static Func<LeaderboardCharacterInfo.TrackedStats, object> GetValueSelector(string categoryID)
        {
            categoryID = categoryID.Trim();

            return categoryID switch
            {
                "top-kills" => stats => stats.Kills,
                "top-killstreak" => stats => stats.LongestKillstreak,
                "top-deliveries" => stats => stats.PackagesDelivered,
                "top-whales" => stats => stats.MaxMoneyCollected,
                "top-onfoot-travel" => stats => stats.DistanceTravelledOnFoot,
                "top-artifacts" => stats => stats.ArtifactsCollected,
                "top-suicides" => stats => stats.Suicides,
                "top-deaths" => stats => stats.Deaths,
                _ => throw new ArgumentException($"Unsupported character leaderboard category {categoryID}.")
            };
        }
        #endregion

        /// <summary>
        /// Created once at type initialization; callers get copies of the struct, and every member
        /// of those copies is get-only.
        /// </summary>
        public static CharacterLeaderboardCategory TopKills { get; } = new CharacterLeaderboardCategory("top-kills", "kil", "Most Notorious Killers");
        public static CharacterLeaderboardCategory TopKillstreak { get; } = new CharacterLeaderboardCategory("top-killstreak", "max-kil-ser", "Longest Killing Sprees");
        public static CharacterLeaderboardCategory TopDeliveries { get; } = new CharacterLeaderboardCategory("top-deliveries", "tpacks-delivered", "Best FedEx Runners");
        public static CharacterLeaderboardCategory TopWhales { get; } = new CharacterLeaderboardCategory("top-whales", "max-mon-amo", "Richest Whales");
        public static CharacterLeaderboardCategory TopOnFootTravellers { get; } = new CharacterLeaderboardCategory("top-onfoot-travel", "dis-on-foo", "Forrest Gump Contenders");
        public static CharacterLeaderboardCategory TopArtifactHunters { get; } = new CharacterLeaderboardCategory("top-artifacts", "art-col", "Luckiest Artifact Hunters");
        public static CharacterLeaderboardCategory TopQuitters { get; } = new CharacterLeaderboardCategory("top-suicides", "suicides", "Biggest Quitters");
        public static CharacterLeaderboardCategory TopDeaths { get; } = new CharacterLeaderboardCategory("top-deaths", "dea", "Death Screen Watchers");

        /// <summary>
        /// Declared after the static properties because static initializers run in textual order;
        /// declared earlier, it would capture eight default instances.
        /// </summary>
        private static readonly CharacterLeaderboardCategory[] _all = new[]
        {
            CharacterLeaderboardCategory.TopKills,
            CharacterLeaderboardCategory.TopKillstreak,
            CharacterLeaderboardCategory.TopDeliveries,
            CharacterLeaderboardCategory.TopWhales,
            CharacterLeaderboardCategory.TopOnFootTravellers,
            CharacterLeaderboardCategory.TopArtifactHunters,
            CharacterLeaderboardCategory.TopQuitters,
            CharacterLeaderboardCategory.TopDeaths
        };
        /// <summary>
        /// Returns this same array instance on every call rather than a copy, so a change to one of
        /// its elements is seen by every later caller.
        /// </summary>
        public static CharacterLeaderboardCategory[] GetAll() => _all;
    }
}
