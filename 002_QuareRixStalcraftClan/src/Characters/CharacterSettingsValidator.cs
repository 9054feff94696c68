namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Provides static methods for character settings validation.</summary>
    public static class CharacterSettingsValidator
    {
        /// <summary>Indicates maximum length of ban reason.</summary>
        public const int MaxBanReasonLength = 150;

        /// <summary>Checks if ban type is valid.</summary>
        /// <param name="type">Ban type to check validity of.</param>
        /// <returns><c>true</c> if ban type is valid;<br/><c>false</c> otherwise.</returns>
        public static bool IsBanTypeValid(CharacterBanType type)
            => type.IsDefined();

        /// <summary>Checks if ban reason is valid.</summary>
        /// <param name="reason">Ban reason to check validity of.</param>
        /// <returns><c>true</c> if ban reason is valid;<br/><c>false</c> otherwise.</returns>
        public static bool IsBanReasonValid(string reason)
            => reason == null || reason.Length <= MaxBanReasonLength;

        /// <summary>Checks if ban duration is valid.</summary>
        /// <param name="duration">Ban duration to check validity of.</param>
        /// <returns><c>true</c> if ban duration is valid;<br/><c>false</c> otherwise.</returns>
        public static bool IsBanDurationValid(TimeSpan? duration)
            => duration == null || duration >= TimeSpan.Zero;

        /// <summary>Checks if <see cref="AddCharacterBanRequest"/> request is valid.</summary>
        /// <param name="request">Request to check.</param>
        /// <returns><c>true</c> if request is valid;<br/><c>false</c> otherwise.</returns>
        public static bool IsValid(AddCharacterBanRequest request)
        {
            // Checks run in the same order as in ThrowIfInvalid so both agree on which rule fails
            // first.
            if (!IsBanTypeValid(request.Type))
                return false;
            if (!IsBanReasonValid(request.Reason))
                return false;
            if (!IsBanDurationValid(request.Duration))
                return false;
            return true;
        }

        /// <summary>Checks if <see cref="AddCharacterBanRequest"/> request is valid, and throws a <see cref="ValidationException"/> if not.</summary>
        /// <param name="request">Request to check.</param>
        /// <exception cref="ValidationException">When request is invalid</exception>
        public static void ThrowIfInvalid(AddCharacterBanRequest request)
        {
            // Each failure throws with its own message; only the first broken rule is reported.
            if (!IsBanTypeValid(request.Type))
                throw new ValidationException($"Invalid character ban type {request.Type}.");
            if (!IsBanReasonValid(request.Reason))
                throw new ValidationException($"Invalid character ban reason {request.Reason}.");
            // A null duration passes; only a negative duration is rejected, so zero is allowed.
            if (!IsBanDurationValid(request.Duration))
                throw new ValidationException($"Ban duration cannot be less than zero.");
        }
    }
}
