/*
 * Looks up a rate limit bucket by access token, or by code and token limit.
 */
namespace QuareRix.StalcraftClan.StalcraftAPI;

public interface IRateLimitProvider
{
    RateLimitBucket GetBucket(string accessToken);
    RateLimitBucket GetBucket(int code, int tokenLimit);
}
