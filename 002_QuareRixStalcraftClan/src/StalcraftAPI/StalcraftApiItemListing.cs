/*
 * Describes one entry of the item listing and derives the item's ID from its file paths. The ID is
 * extracted lazily from DataPath, or from IconPath when DataPath is null, and is then cached. The
 * same ID also serves as the cache key.
 */
using System.Text.RegularExpressions;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI;

using Newtonsoft.Json;


[PrerenderingJsonConverter<StalcraftApiItemListing>]
public sealed partial class StalcraftApiItemListing : ICacheableEntity<string>
{
    private static readonly Regex _idParsingRegex = IDParsingRegex();
    
    /// <summary>Item identifier.</summary>
    [JsonIgnore]
    public string ID
    {
        get
        {
            _id ??= ParseID();
            return _id;
        }
    }
    private string _id;
    /// <summary>Relative path to the JSON file containing item info.</summary>
    [JsonProperty("data")]
    public string DataPath { get; }
    /// <summary>Relative path to the PNG file containing item icon.</summary>
    [JsonProperty("icon")]
    public string IconPath { get; }
    /// <summary>Item name.</summary>
    [JsonProperty("name")]
    public StalcraftApiTranslation Name { get; }

    [JsonConstructor]
    public StalcraftApiItemListing(string data, string icon, StalcraftApiTranslation name)
    {
        this.DataPath = data;
        this.IconPath = icon;
        this.Name = name;
    }

    private string ParseID()
    {
        string path = this.DataPath ?? this.IconPath;
        // The path must start with /items or /icons and end in a name of letters and digits with a
        // .json, .png or .jpg extension, in any case; "/icons/weapon/ab12.png" yields "ab12". A
        // path that doesn't match yields an empty string, which is then cached like any other ID.
        return _idParsingRegex.Match(path).Groups[1].Value;
    }

    public string GetCacheKey() => this.ID;

    [GeneratedRegex(@"^\/(?:items|icons).*?\/([a-z0-9]+)\.(?:json|png|jpg)$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)]
    private static partial Regex IDParsingRegex();
}
