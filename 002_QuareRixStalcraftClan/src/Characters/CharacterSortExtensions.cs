/*
 * Provides switch-based helpers for CharacterSort that return the member name, display name and
 * query-string token, test whether a value is defined, list all values and parse text back, all
 * without reflection. The display and token strings here repeat the DisplayName and
 * QueryStringValue attributes on the enum, so adding a member or changing a token means updating
 * both. TryParse accepts member names. TryParseQueryStringValue accepts query tokens first and
 * member names second. Both accept any integer without checking it, so IsDefined is the step that
 * rejects undefined numbers.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan.Characters
{
    public static class CharacterSortExtensions
    {
        /// <summary>
        /// Returns the member name through nameof. A value with no member, such as
        /// (CharacterSort)2, falls back to Enum.ToString and yields "2".
        /// </summary>
        public static string ToStringFast(this CharacterSort value)
        {
            return value switch
            {
                CharacterSort.NameAsc => nameof(CharacterSort.NameAsc),
                CharacterSort.NameDesc => nameof(CharacterSort.NameDesc),
                CharacterSort.ViewsAsc => nameof(CharacterSort.ViewsAsc),
                CharacterSort.ViewsDesc => nameof(CharacterSort.ViewsDesc),
                CharacterSort.LastViewAsc => nameof(CharacterSort.LastViewAsc),
                CharacterSort.LastViewDesc => nameof(CharacterSort.LastViewDesc),
                CharacterSort.StoredTimestampAsc => nameof(CharacterSort.StoredTimestampAsc),
                CharacterSort.StoredTimestampDesc => nameof(CharacterSort.StoredTimestampDesc),
                CharacterSort.RefreshedTimestampAsc => nameof(CharacterSort.RefreshedTimestampAsc),
                CharacterSort.RefreshedTimestampDesc => nameof(CharacterSort.RefreshedTimestampDesc),
                _ => value.ToString(),
            };
        }

        /// <summary>
        /// Returns the same text as the DisplayName attributes. An undefined value such as
        /// (CharacterSort)3 falls back to "3".
        /// </summary>
        public static string GetDisplayName(this CharacterSort value)
        {
            return value switch
            {
                CharacterSort.NameAsc => "Name (Ascending)",
                CharacterSort.NameDesc => "Name (Descending)",
                CharacterSort.ViewsAsc => "Views Count (Ascending)",
                CharacterSort.ViewsDesc => "Views Count (Descending)",
                CharacterSort.LastViewAsc => "Last View Time (Ascending)",
                CharacterSort.LastViewDesc => "Last View Time (Descending)",
                CharacterSort.StoredTimestampAsc => "Stored Time (Ascending)",
                CharacterSort.StoredTimestampDesc => "Stored Time (Descending)",
                CharacterSort.RefreshedTimestampAsc => "Refreshed Time (Ascending)",
                CharacterSort.RefreshedTimestampDesc => "Refreshed Time (Descending)",
                _ => value.ToString(),
            };
        }

        /// <summary>
        /// Always returns null, because the only switch arm is the discard and no CharacterSort
        /// member carries a description text.
        /// </summary>
        public static string GetDescriptionText(this CharacterSort value)
        {
            return value switch
            {
                _ => null,
            };
        }

        /// <summary>
        /// Returns true for the ten named members only. Both parsers turn "2" or "99" into a
        /// CharacterSort and report success, so callers need this check to reject such values.
        /// </summary>
        public static bool IsDefined(this CharacterSort value)
        {
            return value switch
            {
                CharacterSort.NameAsc => true,
                CharacterSort.NameDesc => true,
                CharacterSort.ViewsAsc => true,
                CharacterSort.ViewsDesc => true,
                CharacterSort.LastViewAsc => true,
                CharacterSort.LastViewDesc => true,
                CharacterSort.StoredTimestampAsc => true,
                CharacterSort.StoredTimestampDesc => true,
                CharacterSort.RefreshedTimestampAsc => true,
                CharacterSort.RefreshedTimestampDesc => true,
                _ => false,
            };
        }

        /// <summary>
        /// Runs in order: null check, integer parse, trim, then a match against member names. With
        /// ignoreCase true, " viewsdesc " trims to "viewsdesc" and matches ViewsDesc. With
        /// ignoreCase false the same input fails.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out CharacterSort result)
        {
            // A null input reports failure and sets result to NameAsc, the zero value.
            if (value == null)
            {
                result = CharacterSort.NameAsc;
                return false;
            }

            // Any integer succeeds, defined or not: "5" gives ViewsDesc and "2" gives
            // (CharacterSort)2. int.TryParse already accepts surrounding whitespace, so this step
            // can run before the trim.
            if (int.TryParse(value, out int intResult))
            {
                result = (CharacterSort)intResult;
                return true;
            }

            // Trimming lets " NameDesc " match. Inner whitespace still makes the match fail.
            value = value.Trim();
            // Ordinal comparison ignores culture, so matching behaves the same on any machine
            // locale.
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // The when guards are tested top to bottom and the first match wins. Input that is
            // empty after trimming reaches the default arm.
            switch (value)
            {
                case var _ when value.Equals(nameof(CharacterSort.NameAsc), comparison):
                    result = CharacterSort.NameAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.NameDesc), comparison):
                    result = CharacterSort.NameDesc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.ViewsAsc), comparison):
                    result = CharacterSort.ViewsAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.ViewsDesc), comparison):
                    result = CharacterSort.ViewsDesc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.LastViewAsc), comparison):
                    result = CharacterSort.LastViewAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.LastViewDesc), comparison):
                    result = CharacterSort.LastViewDesc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.StoredTimestampAsc), comparison):
                    result = CharacterSort.StoredTimestampAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.StoredTimestampDesc), comparison):
                    result = CharacterSort.StoredTimestampDesc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.RefreshedTimestampAsc), comparison):
                    result = CharacterSort.RefreshedTimestampAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.RefreshedTimestampDesc), comparison):
                    result = CharacterSort.RefreshedTimestampDesc;
                    return true;
                // An unmatched name reports failure and sets result to NameAsc.
                default:
                    result = CharacterSort.NameAsc;
                    return false;
            }
        }

        /// <summary>
        /// This overload is case-sensitive. The short TryParseQueryStringValue overload, by
        /// contrast, ignores case.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, out CharacterSort result)
        {
            return TryParse(value, false, out result);
        }

        /// <summary>
        /// Builds a new array on every call, with the ten members in declaration order, so a caller
        /// can change its copy without affecting others.
        /// </summary>
        public static CharacterSort[] GetValues()
        {
            return new CharacterSort[]
            {
                CharacterSort.NameAsc,
                CharacterSort.NameDesc,
                CharacterSort.ViewsAsc,
                CharacterSort.ViewsDesc,
                CharacterSort.LastViewAsc,
                CharacterSort.LastViewDesc,
                CharacterSort.StoredTimestampAsc,
                CharacterSort.StoredTimestampDesc,
                CharacterSort.RefreshedTimestampAsc,
                CharacterSort.RefreshedTimestampDesc,
                };
        }

        /// <summary>
        /// Returns the query token. The tokens for stored and refreshed times ("storeTime…",
        /// "refreshTime…") differ from the member names. An undefined value gives its integer text,
        /// such as "3", which both parsers read back as the same number.
        /// </summary>
        public static string ToQueryStringValue(this CharacterSort value)
        {
            return value switch
            {
                CharacterSort.NameAsc => "nameAsc",
                CharacterSort.NameDesc => "nameDesc",
                CharacterSort.ViewsAsc => "viewsAsc",
                CharacterSort.ViewsDesc => "viewsDesc",
                CharacterSort.LastViewAsc => "lastViewAsc",
                CharacterSort.LastViewDesc => "lastViewDesc",
                CharacterSort.StoredTimestampAsc => "storeTimeAsc",
                CharacterSort.StoredTimestampDesc => "storeTimeDesc",
                CharacterSort.RefreshedTimestampAsc => "refreshTimeAsc",
                CharacterSort.RefreshedTimestampDesc => "refreshTimeDesc",
                _ => ((int)value).ToString(),
            };
        }

        /// <summary>
        /// Uses the same null, integer and trim steps as TryParse, then checks query tokens before
        /// member names. "storeTimeDesc" and "StoredTimestampDesc" both give StoredTimestampDesc.
        /// </summary>
        public static bool TryParseQueryStringValue([NotNullWhen(true)] string value, bool ignoreCase, out CharacterSort result)
        {
            if (value == null)
            {
                result = CharacterSort.NameAsc;
                return false;
            }

            // Accepts any integer unchecked, mirroring TryParse. This lets the numeric fallback of
            // ToQueryStringValue round-trip.
            if (int.TryParse(value, out int intResult))
            {
                result = (CharacterSort)intResult;
                return true;
            }

            value = value.Trim();
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            switch (value)
            {
                // Token arms come first. Tokens such as "nameAsc" differ from the member names
                // only by case, so under ignoreCase these arms catch "NAMEASC" and give the same
                // result the name arms would.
                case var _ when value.Equals("nameAsc", comparison):
                    result = CharacterSort.NameAsc;
                    return true;
                case var _ when value.Equals("nameDesc", comparison):
                    result = CharacterSort.NameDesc;
                    return true;
                case var _ when value.Equals("viewsAsc", comparison):
                    result = CharacterSort.ViewsAsc;
                    return true;
                case var _ when value.Equals("viewsDesc", comparison):
                    result = CharacterSort.ViewsDesc;
                    return true;
                case var _ when value.Equals("lastViewAsc", comparison):
                    result = CharacterSort.LastViewAsc;
                    return true;
                case var _ when value.Equals("lastViewDesc", comparison):
                    result = CharacterSort.LastViewDesc;
                    return true;
                case var _ when value.Equals("storeTimeAsc", comparison):
                    result = CharacterSort.StoredTimestampAsc;
                    return true;
                case var _ when value.Equals("storeTimeDesc", comparison):
                    result = CharacterSort.StoredTimestampDesc;
                    return true;
                case var _ when value.Equals("refreshTimeAsc", comparison):
                    result = CharacterSort.RefreshedTimestampAsc;
                    return true;
                case var _ when value.Equals("refreshTimeDesc", comparison):
                    result = CharacterSort.RefreshedTimestampDesc;
                    return true;
                // The member-name arms also accept ToStringFast output, so either form of a sort
                // value parses.
                case var _ when value.Equals(nameof(CharacterSort.NameAsc), comparison):
                    result = CharacterSort.NameAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.NameDesc), comparison):
                    result = CharacterSort.NameDesc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.ViewsAsc), comparison):
                    result = CharacterSort.ViewsAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.ViewsDesc), comparison):
                    result = CharacterSort.ViewsDesc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.LastViewAsc), comparison):
                    result = CharacterSort.LastViewAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.LastViewDesc), comparison):
                    result = CharacterSort.LastViewDesc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.StoredTimestampAsc), comparison):
                    result = CharacterSort.StoredTimestampAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.StoredTimestampDesc), comparison):
                    result = CharacterSort.StoredTimestampDesc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.RefreshedTimestampAsc), comparison):
                    result = CharacterSort.RefreshedTimestampAsc;
                    return true;
                case var _ when value.Equals(nameof(CharacterSort.RefreshedTimestampDesc), comparison):
                    result = CharacterSort.RefreshedTimestampDesc;
                    return true;
                // Unmatched text reports failure and sets result to NameAsc.
                default:
                    result = CharacterSort.NameAsc;
                    return false;
            }
        }

        public static bool TryParseQueryStringValue([NotNullWhen(true)] string value, out CharacterSort result)
        {
            // This overload defaults to ignoreCase true, so query values match regardless of
            // letter case.
            return TryParseQueryStringValue(value, ignoreCase: true, out result);
        }
    }
}
