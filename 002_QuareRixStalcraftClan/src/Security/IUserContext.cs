/*
 * Holds the current user and raises events on login and logout.
 */
namespace QuareRix.StalcraftClan.Security;

public interface IUserContext
{
    IUser CurrentUser { get; }
    event EventHandler<IUser> LoggedIn;
    event EventHandler LoggedOut;

    void LoginUser(IUser user);
    void LogoutUser();
}
