/*
 * Checks a clan edit request field by field before it is applied. Each small predicate treats a
 * missing value (null, empty or default) as valid, so optional fields pass when absent. IsValid
 * runs the checks in a fixed order and returns false at the first failure, checking in-game
 * contact names against the region passed in. ThrowIfInvalid throws ValidationException with a
 * field-specific message instead. Its caller checks in-game contact names separately through
 * ThrowIfInGameContactsInvalid, which takes the region.
 */
namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Validates <see cref="ClanEditRequest"/>.</summary>
    public static class ClanEditValidator
    {
        /// <summary>
        /// Upper limits used both in the checks and in the ValidationException messages, so
        /// changing a value here updates both.
        /// </summary>
        public const int MaxInGameContacts = 4;
        public const int MaxDiscordContacts = 4;
        public const int MaxLanguages = 5;
        public const int MaxMainActivities = 3;

        public static bool IsRegionValid(StalcraftRegion region)
            => region.IsSupported();

        public static bool IsRecruitmentStateValid(ClanRecruitment recruitment)
            => recruitment.IsDefined();

        public static bool IsInGameContactValid(string name, StalcraftRegion region)
            => Characters.CharacterNameValidator.IsNameValid(name, region);

        public static bool IsDiscordContactValid(string name)
            => Utilities.DiscordUsernameValidator.IsNameValid(name, true);

        /// <summary>
        /// A null or empty list passes; otherwise every name must be a valid character name for the
        /// given region.
        /// </summary>
        public static bool AreInGameContactsValid(IEnumerable<string> names, StalcraftRegion region)
        {
            if (names == null || !names.Any())
                return true;
            return names.All(name => IsInGameContactValid(name, region));
        }

        /// <summary>
        /// A null list counts as within the limit; Count() enumerates the sequence, so a lazy
        /// source is walked once here and again by the name checks.
        /// </summary>
        public static bool IsValidInGameContactsCount(IEnumerable<string> names)
        {
            return names is null || names.Count() <= MaxInGameContacts;
        }

        public static bool AreDiscordContactsValid(IEnumerable<string> names)
        {
            if (names == null || !names.Any())
                return true;
            return names.All(IsDiscordContactValid);
        }

        public static bool IsValidDiscordContactsCount(IEnumerable<string> names)
        {
            return names is null || names.Count() <= MaxDiscordContacts;
        }

        /// <summary>
        /// Null or empty names pass without looking at members; otherwise the result comes from
        /// IsSubsetOf.
        /// </summary>
        public static bool AreAllMembersInClan(IEnumerable<string> names, IEnumerable<string> members)
        {
            if (names == null || !names.Any())
                return true;
            return names.IsSubsetOf(members);
        }

        /// <summary>
        /// An empty or null link is accepted, so the website field can be cleared.
        /// </summary>
        private static bool IsWebsiteLinkValid(string link)
        {
            if (string.IsNullOrEmpty(link))
                return true;
            return Utilities.LinkValidator.IsLinkValid(link);
        }

        /// <summary>
        /// An empty or null invite is accepted, so the Discord link can be left unset.
        /// </summary>
        private static bool IsDiscordInviteLinkValid(string link)
        {
            if (string.IsNullOrEmpty(link))
                return true;
            return Utilities.LinkValidator.IsDiscordInviteValid(link);
        }
        /// <summary>
        /// The default enum value has no flags set and passes; otherwise the set flags are counted,
        /// for example three languages against the limit of 5 passes.
        /// </summary>
        public static bool IsLanguagesCountValid(ClanLanguage languages)
        {
            if (languages == default)
                return true;
            return languages.GetSetFlagsCount() <= MaxLanguages;
        }

        /// <summary>
        /// The same flag-count rule as languages, with a limit of 3: four activity flags fail.
        /// </summary>
        public static bool IsMainActivitiesCountValid(ClanActivity activities)
        {
            if (activities == default)
                return true;
            return activities.GetSetFlagsCount() <= MaxMainActivities;
        }

        public static bool IsFactionValid(StalcraftFaction faction)
            => faction.IsSubFaction() || faction.IsBaseFaction();

        /// <summary>
        /// Counts are checked before names, so an oversized contact list fails without each name
        /// being validated.
        /// </summary>
        public static bool IsValid(ClanEditRequest request, StalcraftRegion region)
        {
            if (!IsRecruitmentStateValid(request.RecruitmentState))
                return false;
            if (!IsValidInGameContactsCount(request.InGameContacts))
                return false;
            if (!IsValidDiscordContactsCount(request.DiscordContacts))
                return false;
            if (!AreInGameContactsValid(request.InGameContacts, region))
                return false;
            if (!AreDiscordContactsValid(request.DiscordContacts))
                return false;
            if (!IsWebsiteLinkValid(request.WebsiteURL))
                return false;
            if (!IsDiscordInviteLinkValid(request.DiscordURL))
                return false;
            if (!IsLanguagesCountValid(request.Languages))
                return false;
            if (!IsMainActivitiesCountValid(request.MainActivities))
                return false;
            return true;
        }

        /// <summary>
        /// The first failing check decides the message, so a request with too many contacts and a
        /// bad link reports only the contact count.
        /// </summary>
        public static void ThrowIfInvalid(ClanEditRequest request)
        {
            if (!IsRecruitmentStateValid(request.RecruitmentState))
                throw new ValidationException($"Invalid clan recruitment state {request.RecruitmentState}.");
            if (!IsValidDiscordContactsCount(request.DiscordContacts))
                throw new ValidationException($"No more than {MaxDiscordContacts} discord contacts are allowed.");
            if (!IsValidInGameContactsCount(request.InGameContacts))
                throw new ValidationException($"No more than {MaxInGameContacts} in-game contacts are allowed.");
            if (!IsWebsiteLinkValid(request.WebsiteURL))
                throw new ValidationException($"'{request.WebsiteURL}' is not a valid website URL.");
            if (!IsDiscordInviteLinkValid(request.DiscordURL))
                throw new ValidationException($"'{request.DiscordURL}' is not a valid discord invite URL.");
            if (!IsLanguagesCountValid(request.Languages))
                throw new ValidationException($"No more than {MaxLanguages} languages are allowed.");
            if (!IsMainActivitiesCountValid(request.MainActivities))
                throw new ValidationException($"No more than {MaxMainActivities} main activities are allowed.");
            // The null fallback makes the loop run zero times when no Discord contacts were sent.
            foreach (string? contact in request.DiscordContacts ?? Enumerable.Empty<string>())
            {
                if (!IsDiscordContactValid(contact))
                    throw new ValidationException($"Invalid discord contact: {contact}.");
            }
        }

        /// <summary>
        /// A null collection is treated as empty; the first invalid name stops the loop and is put
        /// in the message.
        /// </summary>
        public static void ThrowIfInGameContactsInvalid(ICollection<string> contacts, StalcraftRegion region)
        {
            foreach (string? name in contacts ?? Enumerable.Empty<string>())
            {
                if (!IsInGameContactValid(name, region))
                    throw new ValidationException("Invalid in-game contact: " + name);
            }
        }
    }
}
