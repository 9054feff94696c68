using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan;

/// <summary>Sort order.</summary>
[AnnotatedEnum(IsFlags = false)]
public enum SortOrder
{
    /// <summary>Ascending sort order.</summary>
    [Display(Name = "Ascending"), DescriptionText("Ascending order.")]
    Ascending = 0,

    /// <summary>Descending sort order.</summary>
    [Display(Name = "Descending"), DescriptionText("Descending order.")]
    Descending = 1,
}
