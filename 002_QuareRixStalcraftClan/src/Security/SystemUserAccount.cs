using System;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan.Security
{
    /// <summary>Represents an artificial user representing system emails.</summary>
    public sealed class SystemUserAccount : IUser
    {
        /// <summary>SystemUserAccount instance.</summary>
        public static SystemUserAccount Instance { get; } = new SystemUserAccount();

        /// <inheritdoc/>
        public Guid ID { get; }
        /// <inheritdoc/>
        public bool IsBanned { get; }
        /// <inheritdoc/>
        public IEnumerable<string> Roles { get; }
        /// <inheritdoc/>
        long IUser.ExboID { get; }
        /// <inheritdoc/>
        string IUser.ExboLoginName { get; }
        /// <inheritdoc/>
        string IUser.ExboDisplayName { get; }
        /// <inheritdoc/>
        IEnumerable<IUserCharacter> IUser.Characters => Enumerable.Empty<IUserCharacter>();
        /// <inheritdoc/>
        IEnumerable<IClan> IUser.Clans => Enumerable.Empty<IClan>();
    }
}
