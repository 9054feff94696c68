namespace QuareRix.StalcraftClan.Security;

/// <summary>
/// Server side of Exbo login: exchanges an access code for tokens, refreshes them and revokes them
/// on logout.
/// </summary>
public interface IAuthHandler
{
    /// <exception cref="InvalidDataException">Exbo access code was invalid.</exception>
    Task<LoginResponse> LoginWithExboAsync(string accessCode, CancellationToken cancellationToken = default);

    /// <exception cref="InvalidDataException">Refresh token was invalid.</exception>
    Task<LoginResponse> RefreshWithExboAsync(string refreshToken, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes the refresh token to revoke.
    /// </summary>
    Task LogoutAsync(string refreshToken, CancellationToken cancellationToken = default);
}
