/*
 * Sequence helpers for joining items as a sentence, null-tolerant equality with optional
 * order-insensitive comparison, subset tests and an ordered hash. The Same and IsSubsetOf
 * overloads without a comparer pass null, which each method replaces with
 * EqualityComparer<T>.Default. Several methods enumerate their input more than once through Count,
 * Last, Take, All or Any.
 */
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan;

public static class EnumerableExtensions
{
    public static string? JoinAsSentence<T>(this IEnumerable<T>? enumerable,
        string normalSeparator = ", ", string lastSeparator = " and ")
    {
        int count = enumerable?.Count() ?? 0;
        if (count == 0)
            return null;

        string lastValue = enumerable!.Last().ToString()!;
        if (count == 1)
            return lastValue;

        // Example: [a, b, c] gives "a, b" + " and " + "c" = "a, b and c"; a null or empty sequence
        // returns null and a single element returns just its string.
        return string.Join(normalSeparator, enumerable.Take(count - 1)) + lastSeparator + lastValue;
    }

    public static bool Same<TSource>([AllowNull] this IEnumerable<TSource> first, [AllowNull] IEnumerable<TSource> second,
        IEqualityComparer<TSource>? comparer, bool ignoreOrder = false)
    {
        if (first == null && second == null)
            return true;
        if (first == null && second != null)
            return false;
        if (first != null && second == null)
            return false;

        comparer ??= EqualityComparer<TSource>.Default;

        // With ignoreOrder the counts must match and every element of first must occur somewhere
        // in second; occurrences are not tallied, so [a, a, b] and [a, b, b] compare as equal.
        return (!ignoreOrder) ? first!.SequenceEqual(second!, comparer)
            : first!.Count() == second!.Count() && first.All(i => second!.Contains(i, comparer));
    }

    public static bool Same<TSource>([AllowNull] this IEnumerable<TSource> first, [AllowNull] IEnumerable<TSource> second,
        bool ignoreOrder = false)
        => first.Same(second, null, ignoreOrder);

    /// <summary>
    /// Hashes the elements in order, so sequences that Same compares in order as equal give equal
    /// hash codes. Null gives 0.
    /// </summary>
    public static int GetSequenceHashCode<TSource>([AllowNull] this IEnumerable<TSource> source)
        => source?.Aggregate(0, (hash, item) => unchecked(hash * 31 + (item?.GetHashCode() ?? 0))) ?? 0;

    public static bool IsSubsetOf<TSource>([AllowNull] this IEnumerable<TSource> first, [AllowNull] IEnumerable<TSource> second, 
        IEqualityComparer<TSource>? comparer)
    {
        // A null or empty first counts as a subset of anything, including a null second.
        if (first is null || !first.Any())
            return true;
        if (second is null)
            return false;

        comparer ??= EqualityComparer<TSource>.Default;

        // Except works on distinct elements, so a value repeated in first needs only one match in
        // second.
        return !first.Except(second, comparer).Any();
    }

    public static bool IsSubsetOf<TSource>([AllowNull] this IEnumerable<TSource> first, [AllowNull] IEnumerable<TSource> second)
        => first.IsSubsetOf<TSource>(second, comparer: null);
}
