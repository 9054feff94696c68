/*
 * Keeps the refresh token as a string in browser local storage under one fixed key, with get, set
 * and clear operations.
 */
using Blazored.LocalStorage;

namespace QuareRix.StalcraftClan.UI.Security.Services
{
    public sealed class WebRefreshTokenProvider : IRefreshTokenProvider
    {
        private const string _refreshTokenStorageKey = "refreshToken";

        private readonly ILocalStorageService _storage;

        public WebRefreshTokenProvider(ILocalStorageService storage)
        {
            _storage = storage;
        }

        public ValueTask<string?> GetAsync(CancellationToken cancellationToken = default)
            => _storage.GetItemAsync<string>(_refreshTokenStorageKey, cancellationToken);

        public ValueTask SetAsync(string? token, CancellationToken cancellationToken = default)
        {
            // A null token is turned into a removal, so the key is either absent or holds a real
            // token.
            if (token is null)
                return ClearAsync(cancellationToken);
            return _storage.SetItemAsync(_refreshTokenStorageKey, token, cancellationToken);
        }

        public ValueTask ClearAsync(CancellationToken cancellationToken = default)
            => _storage.RemoveItemAsync(_refreshTokenStorageKey, cancellationToken);
    }
}
