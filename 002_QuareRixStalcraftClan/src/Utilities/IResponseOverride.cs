/*
 * Switches the response to unauthorized, forbidden or not found.
 */
namespace QuareRix.StalcraftClan.Utilities;
public interface IResponseOverride
{
    void SetUnauthorized();
    void SetForbidden();
    void SetNotFound();
}
