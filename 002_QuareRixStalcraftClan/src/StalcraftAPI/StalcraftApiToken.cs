/*
 * Maps the OAuth token response. access_token and expires_in must be present or deserialization
 * fails. A null refresh_token is left out when writing, and a missing token_type is filled with
 * "Bearer".
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace QuareRix.StalcraftClan.StalcraftAPI;

// https://eapi.stalcraft.net/docs#/Account/postRequestToken
public sealed class StalcraftApiToken
{
    [JsonProperty("expires_in", Required = Required.Always)]
    public uint Lifetime { get; init; }
    [JsonProperty("access_token", Required = Required.Always)]
    public string AccessToken { get; init; }
    [JsonProperty("refresh_token", NullValueHandling = NullValueHandling.Ignore)]
    public string RefreshToken { get; init; }
    [JsonProperty("token_type", DefaultValueHandling = DefaultValueHandling.Populate)]
    [DefaultValue("Bearer")]
    public string TokenType { get; init; } = "Bearer";

    /// <summary>
    /// TokenType is not a constructor parameter, so it is set afterwards through its init accessor.
    /// </summary>
    [JsonConstructor]
    public StalcraftApiToken(string accessToken, string refreshToken, uint lifetime)
    {
        this.AccessToken = accessToken;
        this.RefreshToken = refreshToken;
        this.Lifetime = lifetime;
    }
}
