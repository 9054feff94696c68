/*
 * Tracks whether the user menu's clan and character lists are expanded.
 */
namespace QuareRix.StalcraftClan.Security;

public interface IUserMenuStateProvider
{
    bool ClansListExpanded { get; set; }
    bool CharactersListExpanded { get; set; }

    void Reset();
}
