using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan;

/// <summary>Sort order.</summary>
/// <remarks>Ascending is 0 and therefore the default. Query values are "asc" and "desc".</remarks>
[AnnotatedEnum(IsFlags = false)]
public enum SortOrder
{
    /// <summary>Ascending sort order.</summary>
    [Display(Name = "Ascending"), DescriptionText("Ascending order."), QueryStringValue("asc")]
    Ascending = 0,

    /// <summary>Descending sort order.</summary>
    [Display(Name = "Descending"), DescriptionText("Descending order."), QueryStringValue("desc")]
    Descending = 1,
}
