/*
 * Holds the settings for the game API, its OAuth login and the GitHub data source, bound from
 * configuration with a default for every URL.
 */
namespace QuareRix.StalcraftClan.StalcraftAPI;

public sealed class StalcraftApiOptions
{
    public const string DemoBaseUrl = "https://dapi.stalcraft.net";
    
    public string BaseUrl { get; set; } = DemoBaseUrl;
    public string GithubBaseUrl { get; set; } = "https://raw.githubusercontent.com/EXBO-Studio/stalcraft-database/main/";

    public string ClientID { get; set; }
    public string ClientSecret { get; set; }
    public string AuthorizeUrl { get; set; } = "https://exbo.net/oauth/authorize";
    public string RedirectUri { get; set; } = "http://localhost:5114/login/oauth";
    public string[] Scopes { get; set; } = Array.Empty<string>();
    public string GitHubWebhookSecret { get; set; } = "<github-webhook-secret>";
    /// <summary>
    /// Matches by prefix and ignores case, so any BaseUrl that begins with DemoBaseUrl enables demo
    /// mode, and the default BaseUrl does.
    /// </summary>
    public bool UsesDemoApi => this.BaseUrl.StartsWith(DemoBaseUrl, StringComparison.OrdinalIgnoreCase);

    // demo tokens
    public string DemoAppAccessToken { get; set; } = "<demo-app-access-token>";
    public string DemoUserAccessToken { get; set; } = "<demo-user-access-token>";
}
