using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>
    /// Character owned by a user, with its clan and membership in it.
    /// </summary>
    public interface IUserCharacter : ICharacterReference, IClanMember, IIdentifiable
    {
    }
}
