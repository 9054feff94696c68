/*
 * Helper and extension methods for a flags enum of clan languages. They turn values into names,
 * parse names or numbers back into values, test and list set flags, and merge collections into one
 * value. GetValues is the one list of constants. EnsureCachedCollectionsSet builds two cached
 * orderings from it on first use, and All, GetAllOrdered and Order read those caches. In both
 * orderings English and Russian come first, the rest follow by display name, and Other is last
 * when it is included. The name tables in ToStringFast, GetDisplayName, IsDefined and TryParse are
 * separate copies, so each must gain an arm whenever a constant is added.
 */
using System.Diagnostics.CodeAnalysis;
using QuareRix.StalcraftClan;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// All state is held in static fields. The cached union and both cached orderings are shared by
    /// every caller in the process and are filled lazily without any locking.
    /// </summary>
    public static class ClanLanguageExtensions
    {
        /// <summary>
        /// Cached union of every language, Other included; zero means it has not been computed yet.
        /// </summary>
        private static ClanLanguage _all;
        /// <summary>
        /// Returns flags value with all languages set.
        /// </summary>
        public static ClanLanguage All
        {
            get
            {
                // Zero marks the cache as empty, so if the computed union were ever zero it would
                // be recomputed on every read.
                if (_all == (ClanLanguage)0)
                {
                    // The values are added together rather than OR-ed. The sum equals the bitwise
                    // union only when each value is a distinct single bit; for example, 1 + 2 + 4
                    // gives 7, the same as 1 | 2 | 4.
                    long carry = 0;
                    foreach (ClanLanguage language in GetAllOrdered())
                        carry += (long)language;
                    _all = (ClanLanguage)carry;
                }
                return _all;
            }
        }

        /// <summary>
        /// Snapshot array of the ordering without Other, exposed through IEnumerable; it is set
        /// together with the field below.
        /// </summary>
        private static IEnumerable<ClanLanguage>? _orderedLanguages;
        private static IEnumerable<ClanLanguage>? _orderedLanguagesWithOther;
        /// <summary>
        /// Gets all <see cref="ClanLanguage"/> values that can be set with flags, ordered alphabetically, without <see cref="ClanLanguage.Other"/> if specified.
        /// </summary>
        public static IEnumerable<ClanLanguage> GetAllOrdered(bool includeOther = true)
        {
            // Fills both caches on the first call, so the null-forgiving reads below hold once
            // this returns.
            EnsureCachedCollectionsSet();
            // The default is true, so callers that pass nothing get Other as the last element.
            return includeOther ? _orderedLanguagesWithOther! : _orderedLanguages!;
        }

        /// <summary>
        /// Orders <see cref="ClanLanguage"/> flags value, first based on <see cref="ClanLanguage"/> value itself, secondly alphabetically (<see cref="GetDisplayName(ClanLanguage)"/>).
        /// </summary>
        /// <param name="language">Value to order.</param>
        /// <param name="includeOther">If <c>true</c>, <see cref="ClanLanguage.Other"/> will get included in the result. Default <c>true</c>.</param>
        /// <returns>Single flags values in correct order.</returns>
        public static IEnumerable<ClanLanguage> Order(this ClanLanguage language, bool includeOther = true)
        {
            // A zero input short-circuits to an empty sequence before any flag test is made.
            if (language == (ClanLanguage)0)
                return Enumerable.Empty<ClanLanguage>();
            // The result follows the cached order, not bit order. For example, a value holding
            // French, Russian and Arabic yields Russian, Arabic, French, because Russian is pinned
            // second and Arabic sorts before French.
            return GetAllOrdered(includeOther).Where(l => (language & l) == l);
        }

        private static void EnsureCachedCollectionsSet()
        {
            // Both fields are tested, so a half-filled state is rebuilt in full.
            if (_orderedLanguages == null || _orderedLanguagesWithOther == null)
            {
                // English, Russian and Other are removed first so the sort covers only the
                // remaining languages. OrderBy uses the default string comparer, which follows the
                // current culture.
                List<ClanLanguage> values = GetValues().Where(language => !(language is ClanLanguage.English or ClanLanguage.Russian or ClanLanguage.Other)).OrderBy(language => GetDisplayName(language)).ToList();
                // English and Russian are pinned at the front in that order, whatever their
                // display names.
                values.InsertRange(0, new ClanLanguage[] { ClanLanguage.English, ClanLanguage.Russian });
                // The array is taken before Other is added, so this snapshot excludes it.
                _orderedLanguages = values.ToArray();
                // Other is appended last to the same list, so the second snapshot is the first one
                // plus Other at the end.
                values.Add(ClanLanguage.Other);
                _orderedLanguagesWithOther = values.ToArray();
            }
        }

        /// <summary>
        /// Converts the <see cref="ClanLanguage"/> value to its string representation.
        /// </summary>
        public static string ToStringFast(this ClanLanguage value)
        {
            // Each listed constant maps to a fixed name. Any other value, such as a combination of
            // flags, falls back to the enum's own ToString formatting.
            return value switch
            {
                ClanLanguage.English => "English",
                ClanLanguage.Russian => "Russian",
                ClanLanguage.Ukrainian => "Ukrainian",
                ClanLanguage.Spanish => "Spanish",
                ClanLanguage.French => "French",
                ClanLanguage.German => "German",
                ClanLanguage.Polish => "Polish",
                ClanLanguage.Portuguese => "Portuguese",
                ClanLanguage.Greek => "Greek",
                ClanLanguage.Italian => "Italian",
                ClanLanguage.Dutch => "Dutch",
                ClanLanguage.Danish => "Danish",
                ClanLanguage.Finnish => "Finnish",
                ClanLanguage.Swedish => "Swedish",
                ClanLanguage.Czech => "Czech",
                ClanLanguage.Estonian => "Estonian",
                ClanLanguage.Hungarian => "Hungarian",
                ClanLanguage.Latvian => "Latvian",
                ClanLanguage.Lithuanian => "Lithuanian",
                ClanLanguage.Slovak => "Slovak",
                ClanLanguage.Slovenian => "Slovenian",
                ClanLanguage.Bulgarian => "Bulgarian",
                ClanLanguage.Romanian => "Romanian",
                ClanLanguage.Irish => "Irish",
                ClanLanguage.Croatian => "Croatian",
                ClanLanguage.Icelandic => "Icelandic",
                ClanLanguage.Turkish => "Turkish",
                ClanLanguage.Chinese => "Chinese",
                ClanLanguage.Hindi => "Hindi",
                ClanLanguage.Arabic => "Arabic",
                ClanLanguage.Bengali => "Bengali",
                ClanLanguage.Indonesian => "Indonesian",
                ClanLanguage.Korean => "Korean",
                ClanLanguage.Japanese => "Japanese",
                ClanLanguage.Persian => "Persian",
                ClanLanguage.Other => "Other",
                _ => value.ToString(),
            };
        }
        /// <summary>
        /// Gets string representation of the <see cref="ClanLanguage"/> value, suited for end user viewing.
        /// </summary>
        public static string GetDisplayName(this ClanLanguage value)
        {
            // The mapping matches ToStringFast arm for arm. Sorting in EnsureCachedCollectionsSet
            // depends on these strings, so changing one reorders GetAllOrdered and Order.
            return value switch
            {
                ClanLanguage.English => "English",
                ClanLanguage.Russian => "Russian",
                ClanLanguage.Ukrainian => "Ukrainian",
                ClanLanguage.Spanish => "Spanish",
                ClanLanguage.French => "French",
                ClanLanguage.German => "German",
                ClanLanguage.Polish => "Polish",
                ClanLanguage.Portuguese => "Portuguese",
                ClanLanguage.Greek => "Greek",
                ClanLanguage.Italian => "Italian",
                ClanLanguage.Dutch => "Dutch",
                ClanLanguage.Danish => "Danish",
                ClanLanguage.Finnish => "Finnish",
                ClanLanguage.Swedish => "Swedish",
                ClanLanguage.Czech => "Czech",
                ClanLanguage.Estonian => "Estonian",
                ClanLanguage.Hungarian => "Hungarian",
                ClanLanguage.Latvian => "Latvian",
                ClanLanguage.Lithuanian => "Lithuanian",
                ClanLanguage.Slovak => "Slovak",
                ClanLanguage.Slovenian => "Slovenian",
                ClanLanguage.Bulgarian => "Bulgarian",
                ClanLanguage.Romanian => "Romanian",
                ClanLanguage.Irish => "Irish",
                ClanLanguage.Croatian => "Croatian",
                ClanLanguage.Icelandic => "Icelandic",
                ClanLanguage.Turkish => "Turkish",
                ClanLanguage.Chinese => "Chinese",
                ClanLanguage.Hindi => "Hindi",
                ClanLanguage.Arabic => "Arabic",
                ClanLanguage.Bengali => "Bengali",
                ClanLanguage.Indonesian => "Indonesian",
                ClanLanguage.Korean => "Korean",
                ClanLanguage.Japanese => "Japanese",
                ClanLanguage.Persian => "Persian",
                ClanLanguage.Other => "Other",
                _ => value.ToString(),
            };
        }
        /// <summary>
        /// Gets description of the <see cref="ClanLanguage"/> value.
        /// </summary>
        public static string? GetDescriptionText(this ClanLanguage value)
        {
            // Every value, defined or not, gets a null description.
            return null;
        }
        /// <summary>
        /// Determines is specific <paramref name="flag"/> is contained in flags <paramref name="value"/>.
        /// </summary>
        /// <param name="value">Flags value to check</param>
        /// <param name="flag">Flag to check</param>
        /// <returns><c>true</c> if <paramref name="value"/> has specified <paramref name="flag"/>, otherwise <c>false</c>.</returns>
        public static bool HasFlagFast(this ClanLanguage value, ClanLanguage flag)
        {
            // A zero flag always counts as present. Otherwise every bit of flag must be set in
            // value. For example, English|Russian contains English, but it does not contain
            // English|German unless German is set too.
            return flag == (ClanLanguage)0 || (value & flag) == flag;
        }
        /// <summary>
        /// Determines whether a constant with a specified value exists in the <see cref="ClanLanguage"/> enum.
        /// </summary>
        public static bool IsDefined(this ClanLanguage value)
        {
            // Only an exact match with one listed constant returns true. A combined flags value
            // returns false unless it happens to equal one of the constants.
            return value switch
            {
                ClanLanguage.English => true,
                ClanLanguage.Russian => true,
                ClanLanguage.Ukrainian => true,
                ClanLanguage.Spanish => true,
                ClanLanguage.French => true,
                ClanLanguage.German => true,
                ClanLanguage.Polish => true,
                ClanLanguage.Portuguese => true,
                ClanLanguage.Greek => true,
                ClanLanguage.Italian => true,
                ClanLanguage.Dutch => true,
                ClanLanguage.Danish => true,
                ClanLanguage.Finnish => true,
                ClanLanguage.Swedish => true,
                ClanLanguage.Czech => true,
                ClanLanguage.Estonian => true,
                ClanLanguage.Hungarian => true,
                ClanLanguage.Latvian => true,
                ClanLanguage.Lithuanian => true,
                ClanLanguage.Slovak => true,
                ClanLanguage.Slovenian => true,
                ClanLanguage.Bulgarian => true,
                ClanLanguage.Romanian => true,
                ClanLanguage.Irish => true,
                ClanLanguage.Croatian => true,
                ClanLanguage.Icelandic => true,
                ClanLanguage.Turkish => true,
                ClanLanguage.Chinese => true,
                ClanLanguage.Hindi => true,
                ClanLanguage.Arabic => true,
                ClanLanguage.Bengali => true,
                ClanLanguage.Indonesian => true,
                ClanLanguage.Korean => true,
                ClanLanguage.Japanese => true,
                ClanLanguage.Persian => true,
                ClanLanguage.Other => true,
                _ => false,
            };
        }

        /// <summary>
        /// The separators that switch TryParse into multi-part mode are a space and a comma.
        /// </summary>
        private static char[] _flagsParseSplit = new char[2] { ' ', ',' };
        /// <summary>
        /// Attempts to parse a string into a corresponding <see cref="ClanLanguage"/>.
        /// </summary>
        /// <param name="value">String to parse.</param>
        /// <param name="ignoreCase">Determines whether the comparison is case-sensitive.</param>
        /// <param name="result">The parsed value.</param>
        /// <returns><c>true</c> if value parsing was successful, otherwise <c>false</c>.</returns>
        public static bool TryParse([NotNullWhen(true)] string? value, bool ignoreCase, out ClanLanguage result)
        {
            // A null input fails with result zero. The NotNullWhen attribute lets callers treat
            // value as non-null after a true return.
            if (value == null)
            {
                result = 0;
                return false;
            }

            // Any integer text that fits in a long succeeds and is cast directly, even if it
            // matches no constant. For example, "3" yields the value 3 without checking which
            // flags that holds.
            if (long.TryParse(value, out long longResult))
            {
                result = (ClanLanguage)longResult;
                return true;
            }

            // The test is greater than zero, not zero or more, so a separator at index 0 does not
            // trigger splitting. " English" is trimmed and matches later, but ", English" stays
            // unsplit and fails the name checks.
            if (value.IndexOfAny(_flagsParseSplit) > 0) // comma separated string, try parse
            {
                ClanLanguage output = 0;
                // Empty pieces are dropped, so "English,,Russian" and "English, Russian" both
                // split into two parts.
                foreach (string part in value.Split(_flagsParseSplit, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each part is parsed by the full method again, so a part may be a name or a
                    // number. "English,1" is accepted and the results are OR-ed.
                    if (TryParse(part, ignoreCase, out ClanLanguage partResult))
                        output |= partResult;
                    else
                    {
                        // A single bad part fails the whole string and discards any flags already
                        // collected.
                        result = 0;
                        return false;
                    }
                }
                result = output;
                return true;
            }

            // Surrounding whitespace is removed before matching. Only text without an inner
            // separator, or with one at its start, reaches this point.
            value = value.Trim();

            // The comparison is ordinal in both cases. ignoreCase only adds ordinal case folding,
            // so "english" matches only when it is true.
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            if (value.Equals("English", comparison))
            {
                result = ClanLanguage.English;
                return true;
            }
            if (value.Equals("Russian", comparison))
            {
                result = ClanLanguage.Russian;
                return true;
            }
            if (value.Equals("Ukrainian", comparison))
            {
                result = ClanLanguage.Ukrainian;
                return true;
            }
            if (value.Equals("Spanish", comparison))
            {
                result = ClanLanguage.Spanish;
                return true;
            }
            if (value.Equals("French", comparison))
            {
                result = ClanLanguage.French;
                return true;
            }
            if (value.Equals("German", comparison))
            {
                result = ClanLanguage.German;
                return true;
            }
            if (value.Equals("Polish", comparison))
            {
                result = ClanLanguage.Polish;
                return true;
            }
            if (value.Equals("Portuguese", comparison))
            {
                result = ClanLanguage.Portuguese;
                return true;
            }
            if (value.Equals("Greek", comparison))
            {
                result = ClanLanguage.Greek;
                return true;
            }
            if (value.Equals("Italian", comparison))
            {
                result = ClanLanguage.Italian;
                return true;
            }
            if (value.Equals("Dutch", comparison))
            {
                result = ClanLanguage.Dutch;
                return true;
            }
            if (value.Equals("Danish", comparison))
            {
                result = ClanLanguage.Danish;
                return true;
            }
            if (value.Equals("Finnish", comparison))
            {
                result = ClanLanguage.Finnish;
                return true;
            }
            if (value.Equals("Swedish", comparison))
            {
                result = ClanLanguage.Swedish;
                return true;
            }
            if (value.Equals("Czech", comparison))
            {
                result = ClanLanguage.Czech;
                return true;
            }
            if (value.Equals("Estonian", comparison))
            {
                result = ClanLanguage.Estonian;
                return true;
            }
            if (value.Equals("Hungarian", comparison))
            {
                result = ClanLanguage.Hungarian;
                return true;
            }
            if (value.Equals("Latvian", comparison))
            {
                result = ClanLanguage.Latvian;
                return true;
            }
            if (value.Equals("Lithuanian", comparison))
            {
                result = ClanLanguage.Lithuanian;
                return true;
            }
            if (value.Equals("Slovak", comparison))
            {
                result = ClanLanguage.Slovak;
                return true;
            }
            if (value.Equals("Slovenian", comparison))
            {
                result = ClanLanguage.Slovenian;
                return true;
            }
            if (value.Equals("Bulgarian", comparison))
            {
                result = ClanLanguage.Bulgarian;
                return true;
            }
            if (value.Equals("Romanian", comparison))
            {
                result = ClanLanguage.Romanian;
                return true;
            }
            if (value.Equals("Irish", comparison))
            {
                result = ClanLanguage.Irish;
                return true;
            }
            if (value.Equals("Croatian", comparison))
            {
                result = ClanLanguage.Croatian;
                return true;
            }
            if (value.Equals("Icelandic", comparison))
            {
                result = ClanLanguage.Icelandic;
                return true;
            }
            if (value.Equals("Turkish", comparison))
            {
                result = ClanLanguage.Turkish;
                return true;
            }
            if (value.Equals("Chinese", comparison))
            {
                result = ClanLanguage.Chinese;
                return true;
            }
            if (value.Equals("Hindi", comparison))
            {
                result = ClanLanguage.Hindi;
                return true;
            }
            if (value.Equals("Arabic", comparison))
            {
                result = ClanLanguage.Arabic;
                return true;
            }
            if (value.Equals("Bengali", comparison))
            {
                result = ClanLanguage.Bengali;
                return true;
            }
            if (value.Equals("Indonesian", comparison))
            {
                result = ClanLanguage.Indonesian;
                return true;
            }
            if (value.Equals("Korean", comparison))
            {
                result = ClanLanguage.Korean;
                return true;
            }
            if (value.Equals("Japanese", comparison))
            {
                result = ClanLanguage.Japanese;
                return true;
            }
            if (value.Equals("Persian", comparison))
            {
                result = ClanLanguage.Persian;
                return true;
            }
            if (value.Equals("Other", comparison))
            {
                result = ClanLanguage.Other;
                return true;
            }
            // No name matched, so the method fails with result zero. The accepted names are
            // exactly those ToStringFast produces, so a single constant round-trips through both
            // methods.
            result = 0;
            return false;
        }

        /// <summary>
        /// Attempts to parse a string into a corresponding <see cref="ClanLanguage"/>.
        /// </summary>
        /// <param name="value">String to parse.</param>
        /// <param name="result">The parsed value.</param>
        /// <returns><c>true</c> if value parsing was successful, otherwise <c>false</c>.</returns>
        public static bool TryParse([NotNullWhen(true)] string? value, out ClanLanguage result)
        {
            // This overload is case-sensitive, because it passes ignoreCase as false.
            return TryParse(value, false, out result);
        }

        /// <summary>
        /// Builds <see cref="ClanLanguage"/> flags value from a collection of <see cref="ClanLanguage"/>.
        /// </summary>
        /// <param name="values">Collection of values.</param>
        /// <returns>Flags value <c>null</c> if <paramref name="values"/> is null or empty.</returns>
        public static ClanLanguage? BuildEnumFlags(this IEnumerable<ClanLanguage>? values)
        {
            // Null or empty input gives null rather than zero. The source is enumerated twice,
            // once here by Any and again for the sum.
            if (!(values?.Any() ?? false))
                return null;
            // Distinct removes duplicates before summing, so English listed twice is counted once.
            // The sum acts as a union only for values with no shared bits, and long Sum throws on
            // overflow.
            return (ClanLanguage)values.Cast<long>().Distinct().Sum();
        }

        /// <summary>
        /// Gets all possible values of the <see cref="ClanLanguage"/> enum. The values are sorted by their values.
        /// </summary>
        public static ClanLanguage[] GetValues()
        {
            // A new array is built on every call, so callers such as EnsureCachedCollectionsSet
            // and GetSetFlagsValues each get their own copy.
            return new ClanLanguage[] {
                ClanLanguage.English,
                ClanLanguage.Russian,
                ClanLanguage.Ukrainian,
                ClanLanguage.Spanish,
                ClanLanguage.French,
                ClanLanguage.German,
                ClanLanguage.Polish,
                ClanLanguage.Portuguese,
                ClanLanguage.Greek,
                ClanLanguage.Italian,
                ClanLanguage.Dutch,
                ClanLanguage.Danish,
                ClanLanguage.Finnish,
                ClanLanguage.Swedish,
                ClanLanguage.Czech,
                ClanLanguage.Estonian,
                ClanLanguage.Hungarian,
                ClanLanguage.Latvian,
                ClanLanguage.Lithuanian,
                ClanLanguage.Slovak,
                ClanLanguage.Slovenian,
                ClanLanguage.Bulgarian,
                ClanLanguage.Romanian,
                ClanLanguage.Irish,
                ClanLanguage.Croatian,
                ClanLanguage.Icelandic,
                ClanLanguage.Turkish,
                ClanLanguage.Chinese,
                ClanLanguage.Hindi,
                ClanLanguage.Arabic,
                ClanLanguage.Bengali,
                ClanLanguage.Indonesian,
                ClanLanguage.Korean,
                ClanLanguage.Japanese,
                ClanLanguage.Persian,
                ClanLanguage.Other,
            };
        }

        /// <summary>
        /// Returns an iterator over the contained flags of the <paramref name="flags"/> instance. Does not return flag containing multiple options.
        /// </summary>
        public static IEnumerable<ClanLanguage> GetSetFlagsValues(this ClanLanguage flags)
        {
            // flag walks up through powers of two. It never moves back down, so it depends on
            // GetValues listing constants in ascending order.
            long flag = 1;
            // This is never reassigned, so the second branch below only catches a constant equal
            // to long.MinValue, the sign bit.
            long lastFlag = long.MinValue;
            foreach (ClanLanguage value in GetValues())
            {
                long candidate = (long)value;
                // The loop shifts until flag reaches or passes the candidate. For example, a
                // candidate of 6 moves flag from 4 to 8; since 8 is not 6 it is skipped, and a
                // following candidate of 8 still matches.
                while (flag < candidate)
                    flag <<= 1;
                // A match requires the candidate to be a single power of two and to be set in
                // flags. Combined constants and zero never equal flag, so they are never yielded.
                if (flag == candidate && flags.HasFlagFast(value))
                    yield return value;
                else if (lastFlag == candidate && flags.HasFlagFast(value))
                    yield return value;
            }
        }

        /// <summary>
        /// Returns the number of contained flags of the <paramref name="flags"/> instance. Does not count flag containing multiple options.
        /// </summary>
        public static int GetSetFlagsCount(this ClanLanguage flags)
        {
            // This counts raw set bits, not constants. Bits that belong to no constant are counted
            // too, and a constant made of several bits adds one per bit.
            long bits = (long)flags;
            int count = 0;
            while (bits != 0)
            {
                // Subtracting one and masking clears the lowest set bit. For example, 1011 becomes
                // 1010, then 1000, then 0, giving a count of 3; a long ends within 64 passes.
                bits &= bits - 1;
                count++;
            }
            return count;
        }
    }
}
