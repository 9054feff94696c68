/*
 * Source-generated pattern that captures the alphanumeric file stem from item or icon asset paths.
 */
using System.Text.RegularExpressions;

namespace StalcraftClan.Core;

public static partial class ClanRegexes
{
    [GeneratedRegex(@"^\/(?:items|icons).*?\/([a-z0-9]+)\.(?:json|png|jpg)$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant)]
    public static partial Regex ItemShard();
}
