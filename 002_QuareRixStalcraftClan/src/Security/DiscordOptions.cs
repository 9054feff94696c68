namespace QuareRix.StalcraftClan.Security
{
	/// <summary>Settings of Discord OAuth.</summary>
	public sealed class DiscordOptions
	{
		/// <summary>Discord client ID.</summary>
		public string ClientID { get; set; }
		/// <summary>Discord client secret.</summary>
		public string ClientSecret { get; set; }
		/// <summary>OAuth scopes.</summary>
		public string[] Scopes { get; set; } = new string[] { "identify", "guilds" };
		/// <summary>URL of the OAuth authorization page.</summary>
		public string AuthorizeURL { get; set; } = "https://discord.com/oauth2/authorize";
		/// <summary>URL to the OAuth code callback.</summary>
		public string RedirectURL { get; set; } = AppInfo.URL + "/login/oauth";
	}
}
