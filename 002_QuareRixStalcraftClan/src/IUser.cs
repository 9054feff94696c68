using System;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Represents a common user. 
    /// </summary>
    public interface IUser
    {
        /// <summary>
        /// User's ID.
        /// </summary>
        Guid ID { get; }
        /// <summary>
        /// User's associated EXBO ID.
        /// </summary>
        long ExboID { get; }
        /// <summary>
        /// User's associated EXBO login name.
        /// </summary>
        string ExboLoginName { get; }
        /// <summary>
        /// User's associated EXBO name.
        /// </summary>
        string ExboDisplayName { get; }
        /// <summary>
        /// Is this user banned from the application.
        /// </summary>
        bool IsBanned { get; }
        /// <summary>
        /// Application roles this user has.
        /// </summary>
        IEnumerable<string> Roles { get; }

        /// <summary>
        /// User's owned characters.
        /// </summary>
        IEnumerable<IUserCharacter> Characters { get; }
        /// <summary>
        /// User's owned or managed clans.
        /// </summary>
        IEnumerable<IClan> Clans => Characters?
            .Where(c => c.Clan != null)
            .Select(c => c.Clan)
            .DistinctBy(c => c.ID)
            ?? Enumerable.Empty<IClan>();
    }
}
