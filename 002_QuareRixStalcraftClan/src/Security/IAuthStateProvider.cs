/*
 * Holds the current access token and its expiry, and changes that state by logging in with an
 * access code, refreshing with a refresh token, or logging out; login and refresh may return no
 * account.
 */
namespace QuareRix.StalcraftClan.Security;

public interface IAuthStateProvider
{
    DateTime ExpirationTime { get; }
    string? AccessToken { get; }

    /// <exception cref="InvalidDataException">Exbo access code was invalid.</exception>
    Task<UserAccountInfo?> LoginWithExboAsync(string accessCode, CancellationToken cancellationToken = default);

    /// <exception cref="InvalidDataException">Refresh token was invalid.</exception>
    Task<UserAccountInfo?> RefreshWithExboAsync(string refreshToken, CancellationToken cancellationToken = default);

    Task LogoutAsync(CancellationToken cancellationToken = default);
}
