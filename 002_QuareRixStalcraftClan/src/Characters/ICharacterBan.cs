/*
 * A character ban: its restriction type, reason, optional duration or expiry, and issue time.
 */
using System;

namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharacterBan : IIdentifiable
    {
        CharacterBanType Type { get; }
        string Reason { get; }
        TimeSpan? Duration { get; }
        DateTime? ExpirationTime { get; }
        DateTime IssuedAt { get; }
    }
}
