/*
 * A clan ban with its type, optional reason, duration and expiry, and its issue time.
 */
namespace QuareRix.StalcraftClan.Clans;

public interface IClanBan : IIdentifiable
{
    ClanBanType Type { get; }
    string? Reason { get; }
    TimeSpan? Duration { get; }
    DateTime? ExpirationTime { get; }
    DateTime IssuedAt { get; }
}
