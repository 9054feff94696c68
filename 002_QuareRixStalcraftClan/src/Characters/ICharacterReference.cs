/*
 * Identifies a character by its name together with its region.
 */
namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharacterReference
    {
        string Name { get; }
        StalcraftRegion Region { get; }
    }
}
