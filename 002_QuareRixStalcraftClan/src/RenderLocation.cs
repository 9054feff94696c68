/*
 * Where rendering happens: client (0) or server (1).
 */
namespace QuareRix.StalcraftClan
{
    public enum RenderLocation
    {
        Client = 0,
        Server = 1,
    }
}
