namespace QuareRix.StalcraftClan;

public static partial class StalcraftRegionExtensions
{
    #region IsSupported
    /// <summary>
    /// Only the four playable regions count as supported; Global, All and any combination of flags
    /// are rejected.
    /// </summary>
    public static bool IsSupported(this StalcraftRegion region)
        => region is StalcraftRegion.EU or StalcraftRegion.NA or StalcraftRegion.SEA or StalcraftRegion.RU;
    #endregion
    #region ToUrlValue
    public static string ToUrlValue(this StalcraftRegion region)
        => region.ToStringFast();
    #endregion
    #region IsSingleRegion
    public static bool IsSingleRegion(this StalcraftRegion region)
        => region is StalcraftRegion.EU or StalcraftRegion.NA or StalcraftRegion.SEA or StalcraftRegion.RU;

    #endregion
    #region ToGithubApiRegion
    /// <summary>
    /// RU keeps its own API region, and every other value, combinations included, maps to Global.
    /// </summary>
    public static StalcraftRegion ToGithubApiRegion(this StalcraftRegion region)
        => region is StalcraftRegion.RU ? region : StalcraftRegion.Global;
    #endregion
    #region IsValidMultiRegion
    /// <summary>
    /// True only when no bit outside All is set, so any value that includes Global fails.
    /// </summary>
    public static bool IsValidMultiRegion(this StalcraftRegion regions)
        => (regions & StalcraftRegion.All) == regions;
    #endregion
}
