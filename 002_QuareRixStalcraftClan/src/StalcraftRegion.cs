using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan;

/// <summary>Region where playable Stalcraft servers are located</summary>
/// <remarks>Global is a separate bit outside All, which is 1+2+4+8 = 15.</remarks>
[Flags]
[AnnotatedEnum(IsFlags = true)]
public enum StalcraftRegion
{
    /// <summary>No region set.</summary>
    [NoQueryStringValue]
    Unknown = 0,

    /// <summary>Europe. Stalcraft World: Stable Release.</summary>
    [Display(Name = "EU"), QueryStringValue("EU"), DescriptionText("Europe. Stalcraft World: Stable Release.")]
    EU = 1 << 0,

    /// <summary>North America. Stalcraft World: Stable Release.</summary>
    [Display(Name = "NA"), QueryStringValue("NA"), DescriptionText("North America. Stalcraft World: Stable Release.")]
    NA = 1 << 1,

    /// <summary>Southeast Asia. Stalcraft World: Stable Release.</summary>
    [Display(Name = "SEA"), QueryStringValue("SEA"), DescriptionText("Southeast Asia. Stalcraft World: Stable Release.")]
    SEA = 1 << 2,

    /// <summary>Russia. Stalcraft World: Stable Release.</summary>
    [Display(Name = "RU"), QueryStringValue("RU"), DescriptionText("Russia. Stalcraft World: Stable Release.")]
    RU = 1 << 3,

    /// <summary>Not a region. Stalcraft: Test Release. Used solely for data retrieval purposes via API.</summary>
    [Display(Name = "Global"), NoQueryStringValue, DescriptionText("Not a region. Stalcraft: Test Release. Used solely for data retrieval purposes via API.")]
    Global = 1 << 4,

    /// <summary>Not a region. All regions except non-playable regions (e.g., Global API).</summary>
    [Display(Name = "All"), NoQueryStringValue, DescriptionText("Not a region. All regions except non-playable regions (e.g., Global API).")]
    All = EU | NA | SEA | RU,
}
