/*
 * A single test applied to an HTTP request context.
 */
namespace QuareRix.StalcraftClan.Security.RequestMatching;

public interface IRequestMatchCondition
{
    bool Matches(HttpRequestContext context);
}
