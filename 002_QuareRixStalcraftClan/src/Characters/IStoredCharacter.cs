using System;
using System.Collections.Generic;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>
    /// Combines settings, including bans, with ResourceVersion for optimistic locking. IsDeleted
    /// marks removal while the record is kept.
    /// </summary>
    public interface IStoredCharacter : ICharacterReference, IIdentifiable, IOptimisticLockable, ICharacterSettings
    {
        bool IsDeleted { get; }

        DateTime StoredTimestamp { get; }
        DateTime RefreshedTimestamp { get; }

        IEnumerable<ISimpleHistoricalRecord<StalcraftFaction>> FactionHistory { get; }
        IEnumerable<ISimpleHistoricalRecord<Guid?>> ClanHistory { get; }
        IEnumerable<ISimpleHistoricalRecord<string>> PastNames { get; }

        // note: does not expose last view time, as it should not be relevant for client / web API
    }
}
