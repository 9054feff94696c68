/*
 * Maps the account information of the signed-in user.
 */
using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.StalcraftAPI;

// https://eapi.stalcraft.net/docs#/operations/get-me-information
public sealed class StalcraftApiUser
{
    [JsonProperty("id")]
    public long ID {get; init; }
    [JsonProperty("login")]
    public string Login { get; init; }
    [JsonProperty("display_login")]
    public string DisplayLogin { get; init; }
    [JsonProperty("distributor")]
    public string Distributor { get; init; }
    [JsonProperty("distributor_id")]
    public string DistributorID { get; init; }

    /// <summary>
    /// A DisplayLogin that is null, empty or only whitespace falls back to Login, which may itself
    /// be null.
    /// </summary>
    public string GetDisplayName()
    {
        if (!string.IsNullOrWhiteSpace(this.DisplayLogin))
            return this.DisplayLogin;
        return this.Login;
    }
}
