/*
 * Adds a GetAsync overload to ICharacterProvider that forwards to the provider's own GetAsync with
 * false as its flag argument.
 */
using System.Threading;
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.Characters
{
    public static class CharacterHandlerExtensions
    {
        public static Task<CharacterProfileInfo> GetAsync(this ICharacterProvider handler, StalcraftRegion region, string name, CancellationToken cancellationToken = default)
            => handler.GetAsync(region, name, false, cancellationToken);
    }
}
