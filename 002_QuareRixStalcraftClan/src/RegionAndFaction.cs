namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Represents a combination of Stalcraft region and faction.
    /// </summary>
    /// <remarks>Behaves like a <see langword="struct"/>, but is a <see langword="record struct"/> for convenience like operator shortcuts.</remarks>
    public record struct RegionAndFaction(StalcraftRegion Region, StalcraftFaction Faction);
}
