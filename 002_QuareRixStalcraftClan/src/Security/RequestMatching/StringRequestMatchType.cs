/*
 * String comparison modes for request matching, each with a display label and a description; the
 * first five test for a match and the last five for its absence.
 */
using System.ComponentModel;

namespace QuareRix.StalcraftClan.Security.RequestMatching;
public enum StringRequestMatchType
{
    [DisplayName("Contains"), DescriptionText("Found anywhere in the string.")]
    Contains,
    [DisplayName("Starts With"), DescriptionText("Found at the start of the string.")]
    StartsWith,
    [DisplayName("Regex"), DescriptionText("Regex match - beware of performance impact.")]
    Regex,
    [DisplayName("Ends With"), DescriptionText("Found at the end of the string.")]
    EndsWith,
    [DisplayName("Equals"), DescriptionText("Matches exactly.")]
    Equals,
    /// <summary>
    /// Each negated mode sits five after its positive one: Contains is 0 and NotContains 5, Regex 2
    /// and NotRegex 7, Equals 4 and NotEquals 9.
    /// </summary>
    [DisplayName("Doesn't Contain"), DescriptionText("Not found anywhere in the string.")]
    NotContains,
    [DisplayName("Doesn't Start With"), DescriptionText("Not found at the start of the string.")]
    NotStartsWith,
    [DisplayName("Negated Regex"), DescriptionText("Regex doesn't match - beware of performance impact.")]
    NotRegex,
    [DisplayName("Doesn't End With"), DescriptionText("Not found at the end of the string.")]
    NotEndsWith,
    [DisplayName("Not Equals"), DescriptionText("Anything but provided value matches.")]
    NotEquals
}
