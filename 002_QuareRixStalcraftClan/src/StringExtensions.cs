namespace QuareRix.StalcraftClan;

public static class StringExtensions
{
    /// <summary>
    /// Only the first character is lowercased, using invariant culture. Null and empty strings come
    /// back unchanged.
    /// </summary>
    public static string ToCamelCase(this string str)
    {
        if (!string.IsNullOrEmpty(str) && char.IsUpper(str[0]))
        {
            char lower = char.ToLower(str[0], System.Globalization.CultureInfo.InvariantCulture);
            // 'new ReadOnlySpan<char>' is just a span over a single character
            str = string.Concat(new ReadOnlySpan<char>(in lower), str.AsSpan(1, str.Length - 1));
        }
        return str;
    }
}
