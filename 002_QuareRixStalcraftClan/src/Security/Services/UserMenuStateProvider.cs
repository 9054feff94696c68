/*
 * Keeps whether the user menu's characters and clans lists are expanded; both start collapsed, and
 * Reset collapses them again.
 */
namespace QuareRix.StalcraftClan.Security.Services
{
    /// <inheritdoc cref="IUserMenuStateProvider"/>
    public sealed class UserMenuStateProvider : IUserMenuStateProvider
    {
        /// <inheritdoc/>
        public bool CharactersListExpanded { get; set; }
        /// <inheritdoc/>
        public bool ClansListExpanded { get; set; }

        /// <inheritdoc/>
        public void Reset()
        {
            this.CharactersListExpanded = false;
            this.ClansListExpanded = false;
        }
    }
}
