/*
 * Wraps a map from language code to translated text, exposed read-only through explicitly
 * implemented IReadOnlyDictionary members and through GetTranslation. Equality compares key-value
 * pairs without regard to order, and GetHashCode combines pairs with XOR so that order does not
 * affect it either. Conversion operators let a Dictionary stand in for an instance and unwrap an
 * instance back to its held dictionary.
 */
using System.Diagnostics.CodeAnalysis;
using QuareRix.StalcraftClan.Utilities.Serialization;
using Newtonsoft.Json;

namespace QuareRix.StalcraftClan;

[JsonConverter(typeof(StalcraftClanTranslationConverter))]
[PrerenderingJsonConverter<StalcraftClanTranslationInfo>]
public sealed class StalcraftClanTranslationInfo : IReadOnlyDictionary<string, string>, IEquatable<StalcraftClanTranslationInfo>, IEquatable<IReadOnlyDictionary<string, string>>, IStalcraftTranslatable
{
    private Dictionary<string, string> _translations;

    IEnumerable<string> IReadOnlyDictionary<string, string>.Keys => _translations.Keys;
    IEnumerable<string> IReadOnlyDictionary<string, string>.Values => _translations.Values;
    int IReadOnlyCollection<KeyValuePair<string, string>>.Count => _translations.Count;
    string IReadOnlyDictionary<string, string>.this[string key] => _translations[key];

    public StalcraftClanTranslationInfo(IEnumerable<KeyValuePair<string, string>> translations)
    { 
        if (translations == null)
            throw new ArgumentNullException(nameof(translations));
        // A Dictionary argument is kept as given rather than copied, so later changes to it show
        // through this instance; any other sequence is copied, and duplicate keys in it throw
        // ArgumentException.
        _translations = translations as Dictionary<string, string> ?? new Dictionary<string, string>(translations);
    }

    public string? GetTranslation(string language = "en")
    {
        string? translation = null;
        // Returns null when the language key is absent; no other language is tried as a fallback.
        _translations?.TryGetValue(language, out translation);
        return translation;
    }

    /// <summary>
    /// Returns the inner dictionary itself, so changing the result changes this instance.
    /// </summary>
    public static explicit operator Dictionary<string, string>(StalcraftClanTranslationInfo translationInfo) 
        => translationInfo._translations;
    public static implicit operator StalcraftClanTranslationInfo(Dictionary<string, string> translations)
        => new(translations);

    bool IReadOnlyDictionary<string, string>.ContainsKey(string key) 
        => _translations.ContainsKey(key);

    bool IReadOnlyDictionary<string, string>.TryGetValue(string key, [MaybeNullWhen(false)] out string value) 
        => _translations.TryGetValue(key, out value);

    IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator() 
        => _translations.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() 
        => _translations.GetEnumerator();

    #region Equality
    public static bool operator ==(StalcraftClanTranslationInfo? left, StalcraftClanTranslationInfo? right)
        => EqualityComparer<StalcraftClanTranslationInfo>.Default.Equals(left, right);
    public static bool operator !=(StalcraftClanTranslationInfo? left, StalcraftClanTranslationInfo? right)
        => !(left == right);

    public override bool Equals(object? obj)
        => this.Equals(obj as StalcraftClanTranslationInfo);

    public bool Equals(StalcraftClanTranslationInfo? other)
        => this.Equals((IReadOnlyDictionary<string, string>?)other?._translations);

    /// <summary>
    /// Same with ignoreOrder compares pair counts and checks that each pair here occurs in other,
    /// using default KeyValuePair equality on both key and value.
    /// </summary>
    public bool Equals(IReadOnlyDictionary<string, string>? other)
        => other != null && _translations.Same(other, ignoreOrder: true);

    /// <summary>
    /// This hashes the key and value pairs regardless of order, so equal instances give equal hash codes.
    /// </summary>
    public override int GetHashCode()
    {
        // Starting from the count and XOR-ing one hash per pair gives the same result for any
        // enumeration order, matching the order-insensitive Equals.
        int hash = _translations.Count;
        foreach (var pair in _translations)
            hash ^= HashCode.Combine(pair.Key, pair.Value);
        return hash;
    }
    #endregion
}
