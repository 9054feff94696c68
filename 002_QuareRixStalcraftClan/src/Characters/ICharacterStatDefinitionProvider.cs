/*
 * Supplies stat definitions in CharacterStatDefinition form, one by ID or all at once. It also
 * returns the raw StalcraftApiCharacterStatDefinition list; all lookups are asynchronous and
 * cancellable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using QuareRix.StalcraftClan.StalcraftAPI;

namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharacterStatDefinitionProvider
    {
        Task<CharacterStatDefinition> GetStatDefinitionAsync(string id, CancellationToken cancellationToken = default);
        Task<IEnumerable<CharacterStatDefinition>> GetAllStatDefinitionsAsync(CancellationToken cancellationToken = default);
        Task<IEnumerable<StalcraftApiCharacterStatDefinition>> GetApiCharacterStatDefinitionsAsync(CancellationToken cancellationToken = default);
    }
}
