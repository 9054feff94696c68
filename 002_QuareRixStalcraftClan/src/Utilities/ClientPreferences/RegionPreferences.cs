using System;
using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Utilities.ClientPreferences;

/// <summary>Client preferences for region</summary>
public sealed class RegionPreferences : IClientPreferences, IEquatable<RegionPreferences>, ICloneable
{
	/// <summary>Cookie key to use.</summary>
	public const string CookieKey = "scc-preferred-region";
	/// <summary>LocalStorage key to use.</summary>
	public static string StorageKey => "preferred-region";
	/// <summary>Consent type required for cookies contained in these preferences to be stored, or <see langword="null"/> if these preferences don't use cookies.</summary>
	public static CookieConsentPreferences.ConsentType? CookieConsentType => CookieConsentPreferences.ConsentType.Preferences;

	/// <summary>
	/// Mode is always written, even when it equals the default, so stored preferences stay
	/// explicit.
	/// </summary>
	public enum PreferenceMode
	{
		/// <summary>Always use one specific region.</summary>
		SpecificRegion,
		/// <summary>Try to use browser's language.</summary>
		UseBrowserLanguage,
		/// <summary>Remember user's last selected region.</summary>
		RememberLast
	}

	/// <summary>Region, for <see cref="PreferenceMode.SpecificRegion"/> mode.</summary>
	[JsonProperty("region", DefaultValueHandling = DefaultValueHandling.Ignore)]
	public StalcraftRegion SingleRegion { get; set; }
	/// <summary>Multiple regions.</summary>
	[JsonProperty("regions", DefaultValueHandling = DefaultValueHandling.Ignore)]
	public StalcraftRegion MultipleRegions { get; set; }
	/// <summary>Preference mode.</summary>
	[JsonProperty("mode", DefaultValueHandling = DefaultValueHandling.Include)]
	public PreferenceMode Mode { get; set; } = PreferenceMode.RememberLast;

	public override bool Equals(object obj)
		=> this.Equals(obj as RegionPreferences);
	/// <summary>
	/// Equality compares all three serialized fields; two null references are equal only through
	/// the == operator.
	/// </summary>
	public bool Equals(RegionPreferences other)
		=> other != null
		&& this.SingleRegion == other.SingleRegion
		&& this.MultipleRegions == other.MultipleRegions
		&& this.Mode == other.Mode;

	/// <summary>
	/// The hash uses the same fields as Equals, so equal preferences hash alike.
	/// </summary>
	public override int GetHashCode()
		=> HashCode.Combine(this.SingleRegion, this.MultipleRegions, this.Mode);

	/// <summary>
	/// EqualityComparer handles null on either side without recursing into this operator.
	/// </summary>
	public static bool operator ==(RegionPreferences left, RegionPreferences right)
		=> EqualityComparer<RegionPreferences>.Default.Equals(left, right);
	public static bool operator !=(RegionPreferences left, RegionPreferences right)
		=> !(left == right);
	
	/// <summary>
	/// A shallow copy is enough because every field is a value type.
	/// </summary>
	public object Clone() => new RegionPreferences()
	{
		SingleRegion = this.SingleRegion,
		MultipleRegions = this.MultipleRegions,
		Mode = this.Mode
	};
}
