/*
 * Per-character settings identified by ID, exposing the character's bans.
 */
using System.Collections.Generic;

namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharacterSettings : IIdentifiable
    {
        IEnumerable<ICharacterBan> Bans { get; }
    }
}
