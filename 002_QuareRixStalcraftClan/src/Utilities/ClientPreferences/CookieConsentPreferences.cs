using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuareRix.StalcraftClan.Utilities.ClientPreferences;

/// <summary>Client preferences for cookie consent.</summary>
public sealed class CookieConsentPreferences : IClientPreferences
{
	/// <summary>Current preferences version.</summary>
	public const int CurrentVersion = 1;
	/// <summary>LocalStorage key to use.</summary>
	public static string StorageKey => "cookie-consent";
	/// <summary>Consent type required for cookies contained in these preferences to be stored, or <see langword="null"/> if these preferences don't use cookies.</summary>
	public static ConsentType? CookieConsentType => ConsentType.Required;
	/// <summary>Versioned cookie consents.</summary>
	/// <remarks>Key is consent type, and value is time given, in UTC.</remarks>
	[JsonProperty("types")]
	public IDictionary<ConsentType, DateTime> GivenConsents { get; private set; }
	/// <summary>Cookie consent version.</summary>
	[JsonProperty("v")]
	public int Version { get; set; } = CurrentVersion;

	/// <summary>
	/// This is also true when Required consent is missing or more than a year old, not only when
	/// the version differs.
	/// </summary>
	[JsonIgnore]
	/// <summary>Whether current version differs from <see cref="CurrentVersion"/>.</summary>
	public bool RequiresUpdate => this.Version != CurrentVersion || !this.IsConsentGiven(ConsentType.Required);

	/// <summary>Checks if consent was given.</summary>
	/// <param name="consentType">Type of consent to check.</param>
	/// <returns>Whether given consent type was already given, and is still valid.</returns>
	public bool IsConsentGiven(ConsentType consentType)
	{
		// A null map means no consent has been given yet, for example when the key is missing from
		// stored JSON.
		if (GivenConsents == null)
			return false;

		// Consent expires one year after it was given; for example, consent given 2020-03-01 is
		// valid until just before 2021-03-01 UTC. Times are compared in UTC.
		return GivenConsents.TryGetValue(consentType, out DateTime timeGiven)
			&& timeGiven.AddYears(1) > DateTime.UtcNow;
	}

	/// <summary>Gives consent for given consent type.</summary>
	/// <param name="consentType">Type of consent to give.</param>
	public void GiveConsent(ConsentType consentType)
	{
		// The dictionary is created lazily, so preferences loaded without a "types" entry can
		// still receive consent.
		if (this.GivenConsents == null)
			this.GivenConsents = new Dictionary<ConsentType, DateTime>();
		// Giving consent again resets the one-year window.
		this.GivenConsents[consentType] = DateTime.UtcNow;
	}

	/// <summary>Revokes consent for given consent type.</summary>
	/// <param name="consentType">Type of consent to revoke.</param>
	public void RevokeConsent(ConsentType consentType)
	{
		if (this.GivenConsents == null)
			return;
		this.GivenConsents.Remove(consentType);
	}

	/// <summary>Sets consent for given consent type.</summary>
	/// <param name="consentType">Type of consent to set.</param>
	/// <param name="value">Whether the consent is given.</param>
	public void SetConsent(ConsentType consentType, bool value)
	{
		if (value)
			this.GiveConsent(consentType);
		else
			this.RevokeConsent(consentType);
	}

	/// <summary>Updates version to <see cref="CurrentVersion"/>.</summary>
	public void UpdateVersion() => this.Version = CurrentVersion;

	/// <summary>
	/// Stored JSON uses enum names through the StringEnumConverter, so renaming a member breaks
	/// keys already saved.
	/// </summary>
	public enum ConsentType
	{
		/// <summary>Required consent type, due to these preferences in general being required.</summary>
		Required,
		/// <summary>Preferences consent type, e.g. for theme preferences.</summary>
		Preferences,
		/// <summary>Analytics consent type, e.g. for Google Analytics.</summary>
		Analytics
	}
}
