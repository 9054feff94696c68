using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Helper methods for creating reference links to various entities.
/// </summary>
public static class LinkBuilder
{
	/// <summary>
	/// Gets link to a character.
	/// </summary>
	/// <param name="region">Stalcraft region.</param>
	/// <param name="name">Character name.</param>
	/// <param name="urlEncode">If true, character name and other string parts are going to be URL-encoded.</param>
	/// <returns>Character reference link.</returns>
	public static string GetCharacterLink(StalcraftRegion region, string name, bool urlEncode = false)
	{
		// The name is trimmed but keeps its case. Without urlEncode it is inserted as is, so a '/'
		// or '?' in the name changes the path.
		name = name.Trim();
		if (urlEncode)
			name = System.Text.Encodings.Web.UrlEncoder.Default.Encode(name);
		return $"/characters/{region.ToUrlValue()}/{name}";
	}

	/// <summary>
	/// Gets link to a character.
	/// </summary>
	/// <param name="character">Character.</param>
	/// <param name="urlEncode">If true, character name and other string parts are going to be URL-encoded.</param>
	/// <returns>Character reference link.</returns>
	public static string GetCharacterLink(Characters.ICharacterReference character, bool urlEncode = false)
		=> GetCharacterLink(character.Region, character.Name, urlEncode);

	/// <summary>
	/// Gets link to a clan.
	/// </summary>
	/// <param name="region">Stalcraft region.</param>
	/// <param name="tag">Clan tag.</param>
	/// <param name="urlEncode">If true, clan tag and other string parts are going to be URL-encoded.</param>
	/// <returns>Clan reference link.</returns>
	/// <remarks>For archived clans, use the overload accepting ID.</remarks>
	public static string GetClanLink(StalcraftRegion region, string tag, bool urlEncode = false)
	{
		// Tags are upper-cased with the invariant culture before encoding, so "abc" and "ABC" give
		// the same link ending in "/ABC".
		tag = tag.Trim().ToUpperInvariant();
		if (urlEncode)
			tag = System.Text.Encodings.Web.UrlEncoder.Default.Encode(tag);
		return $"/clans/{region.ToUrlValue()}/{tag}";
	}

	/// <summary>
	/// Retrieves a link for an archived clan.
	/// </summary>
	/// <param name="id">Clan ID.</param>
	/// <returns>Clan link.</returns>
	public static string GetClanLink(Base64Guid id)
	{
		// Archived clans are addressed by ID alone, without a region.
		return $"/clans/{id}";
	}


    /// <summary>
    /// Gets link to a linkable clan.
    /// </summary>
    /// <param name="clan">Linkable clan.</param>
    /// <param name="urlEncode">If true, clan tag and other string parts are going to be URL-encoded.</param>
    /// <returns>Clan reference link.</returns>
    public static string GetClanLink(Clans.ILinkableClan clan, bool urlEncode = false)
	{
		// A blank or whitespace-only tag falls back to the ID-based link.
		if (!string.IsNullOrWhiteSpace(clan.Tag))
			return GetClanLink(clan.Region, clan.Tag, urlEncode);
		return GetClanLink(clan.ID);
	}

	/// <summary>
	/// Reference link methods for Administration Panel.
	/// </summary>
	public static class Admin
	{
		/// <summary>
		/// Gets a link to a given user's Admin Panel profile.
		/// </summary>
		/// <param name="account">User to retrieve the link to.</param>
		/// <returns>Link to the user.</returns>
		public static string GetUserLink(IUser account)
			=> GetUserLink(account.ID);

		/// <summary>
		/// Gets a link to a given user's Admin Panel profile.
		/// </summary>
		/// <param name="id">User ID to retrieve the link to.</param>
		/// <returns>Link to the user.</returns>
		public static string GetUserLink(Guid id)
			=> $"/admin/users/{id.ToBase64GuidString()}";
	}
}
