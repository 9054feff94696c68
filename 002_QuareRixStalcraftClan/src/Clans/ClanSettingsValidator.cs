using System.ComponentModel.DataAnnotations;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Provides logic for checking <see cref="Clan"/> and related settings validity.
    /// </summary>
    public static class ClanSettingsValidator
    {
        /// <summary>
        /// Max allowed length of clan ban's reason.
        /// </summary>
        public const int MaxBanReasonLength = 150;

        /// <summary>
        /// Determines whether this <see cref="StalcraftClanRank"/> value is valid for specifying clan permissions.
        /// </summary>
        public static bool IsClanRankValid(StalcraftClanRank rank) =>
            rank.IsDefined();

        /// <summary>
        /// Determines whether this <see cref="ClanBanType"/> value is valid for specifying clan bans.
        /// </summary>
        public static bool IsBanTypeValid(ClanBanType type) =>
            type.IsDefined();

        /// <summary>
        /// Determines whether a clan ban reason is valid. Reason is valid when (a) it's <c>null</c> or empty, or (b) its length does not exceed max allowed length.
        /// </summary>
        /// <seealso cref="MaxBanReasonLength"/>
        public static bool IsBanReasonValid(string? reason) =>
            reason == null || reason.Length <= MaxBanReasonLength;

        /// <summary>
        /// Determines whether a clan ban duration is valid. Duration is valid when (a) it's <c>null</c> or (b) its value is not below <c>zero</c>.
        /// </summary>
        public static bool IsBanDurationValid(TimeSpan? duration) =>
            duration == null || duration >= TimeSpan.Zero;

        /// <summary>
        /// Determines whether <see cref="EditClanRankPermissionsRequest"/> is valid.
        /// </summary>
        public static bool IsValid(EditClanRankPermissionsRequest request)
        {
            // Both ranks must be defined enum values. Only the first failure is reported.
            if (!IsClanRankValid(request.EditClanInformation))
                return false;
            if (!IsClanRankValid(request.ClanAdmin))
                return false;
            return true;
        }

        /// <summary>
        /// Throws <see cref="ValidationException"/> if <see cref="EditClanRankPermissionsRequest"/> is not valid.
        /// </summary>
        public static void ThrowIfInvalid(EditClanRankPermissionsRequest request)
        {
            // Runs the same checks in the same order as IsValid, so both agree on which input
            // fails. Keep the two in step when adding a rule.
            if (!IsClanRankValid(request.EditClanInformation))
                throw new ValidationException($"Invalid clan rank {request.EditClanInformation}.");
            if (!IsClanRankValid(request.ClanAdmin))
                throw new ValidationException($"Invalid clan rank {request.ClanAdmin}.");
        }

        /// <summary>
        /// Determines whether <see cref="AddClanBanRequest"/> is valid.
        /// </summary>
        public static bool IsValid(AddClanBanRequest request)
        {
            if (!IsBanTypeValid(request.Type))
                return false;
            if (!IsBanReasonValid(request.Reason))
                return false;
            if (!IsBanDurationValid(request.Duration))
                return false;
            return true;
        }

        /// <summary>
        /// Throws <see cref="ValidationException"/> if <see cref="AddClanBanRequest"/> is not valid.
        /// </summary>
        public static void ThrowIfInvalid(AddClanBanRequest request)
        {
            // The order matters because only the first failing rule is reported in the exception.
            if (!IsBanTypeValid(request.Type))
                throw new ValidationException($"Invalid clan ban type {request.Type}.");
            // The message includes the whole rejected reason, up to any length.
            if (!IsBanReasonValid(request.Reason))
                throw new ValidationException($"Invalid clan ban reason {request.Reason}.");
            if (!IsBanDurationValid(request.Duration))
                throw new ValidationException("Ban duration cannot be less than zero.");
        }
    }
}
