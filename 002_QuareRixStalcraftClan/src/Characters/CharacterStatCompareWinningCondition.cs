namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>
    /// None is value 0. CharacterStatDefinitionConverter falls back to it when compareWinCondition
    /// is absent.
    /// </summary>
    public enum CharacterStatCompareWinningCondition
    {
        /// <summary>Stat does not compare values.</summary>
        [DescriptionText("This stat does not compare values.")]
        None,
        /// <summary>Stat is green when value is greater.</summary>
        [DescriptionText("This stat is green when value is greater.")]
        Greater,
        /// <summary>Stat is green when value is lesser.</summary>
        [DescriptionText("This stat is green when value is lesser.")]
        Lesser
    }
}
