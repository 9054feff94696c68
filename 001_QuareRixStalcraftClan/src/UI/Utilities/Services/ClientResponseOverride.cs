/*
 * Implements the response override contract on the client with methods that do nothing when
 * called.
 */
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Utilities.Services
{
    public sealed class ClientResponseOverride : IResponseOverride
    {
        public void SetUnauthorized()
        {

        }

        public void SetForbidden()
        {

        }

        public void SetNotFound()
        {

        }
    }
}
