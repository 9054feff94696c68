/*
 * Anything that can decide whether an HTTP request matches.
 */
namespace QuareRix.StalcraftClan.Security.RequestMatching;

public interface IRequestMatchable
{
    bool Matches(HttpRequestContext context);
}
