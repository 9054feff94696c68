/*
 * Bit flags for the languages a clan uses, on a long base so one value can combine several;
 * English | Russian is 1 | 2 = 3.
 */
namespace QuareRix.StalcraftClan.Clans;

[Flags]
public enum ClanLanguage : long
{
    None = 0,
    English = 1,
    Russian = 1 << 1,
    Ukrainian = 1 << 2,
    Spanish = 1 << 3,
    French = 1 << 4,
    German = 1 << 5,
    Polish = 1 << 6,
    Portuguese = 1 << 7,
    Greek = 1 << 8,
    Italian = 1 << 9,
    Dutch = 1 << 10,
    Danish = 1 << 11,
    Finnish = 1 << 12,
    Swedish = 1 << 13,
    Czech = 1 << 14,
    Estonian = 1 << 15,
    Hungarian = 1 << 16,
    Latvian = 1 << 17,
    Lithuanian = 1 << 18,
    Slovak = 1 << 19,
    Slovenian = 1 << 20,
    Bulgarian = 1 << 21,
    Romanian = 1 << 22,
    Irish = 1 << 23,
    Croatian = 1 << 24,
    Icelandic = 1 << 25,
    Turkish = 1 << 26,
    Chinese = 1 << 27,
    Hindi = 1 << 28,
    Arabic = 1 << 29,
    Bengali = 1 << 30,
    /// <summary>
    /// Shifts from 31 up cast to long first, because an int 1 &lt;&lt; 31 is negative and an int 1
    /// &lt;&lt; 32 wraps back to 1.
    /// </summary>
    Indonesian = (long)1 << 31,
    Korean = (long)1 << 32,
    Japanese = (long)1 << 33,
    Persian = (long)1 << 34,
    Other = (long)1 << 62
}
