namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Helpers for URL validation.
/// </summary>
public static class LinkValidator
{
	/// <summary>
	/// Valid inbound links to Discord server invites.
	/// </summary>
	public static IEnumerable<string> ValidDiscordInviteLinks { get; } = new string[] { "https://discord.com/invite/", "https://discord.gg/" };

	/// <summary>
	/// Checks if a URL is valid.
	/// </summary>
	/// <param name="link">URL to check.</param>
	/// <returns>True if url is valid, false otherwise.</returns>
	public static bool IsLinkValid(string link)
	{
		link = link?.Trim();
		if (string.IsNullOrEmpty(link))
			return false;

		// Only absolute URLs with an http or https scheme pass. Relative paths and schemes such as
		// ftp or mailto fail.
		if (!Uri.TryCreate(link, UriKind.Absolute, out Uri uri))
			return false;

		if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
			return false;
		return true;
	}

	/// <summary>
	/// Checks if a URL is a valid Discord server invitation link.
	/// </summary>
	/// <param name="link">URL to check.</param>
	/// <returns>True if url is valid, false otherwise.</returns>
	public static bool IsDiscordInviteValid(string link)
	{
		// The prefix match ignores case but runs on the untrimmed link, so leading whitespace
		// fails here. Only the https forms of the two hosts are accepted.
		if (link == null || !ValidDiscordInviteLinks.Any(discordLink => link.StartsWith(discordLink, StringComparison.OrdinalIgnoreCase)))
			return false;
		return IsLinkValid(link);
	}
}
