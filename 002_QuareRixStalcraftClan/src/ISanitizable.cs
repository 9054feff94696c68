/*
 * Objects exposing an in-place Sanitize step on their own state.
 */
namespace QuareRix.StalcraftClan
{
    public interface ISanitizable
    {
        void Sanitize();
    }
}
