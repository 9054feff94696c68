/*
 * Change frequency values from the sitemap protocol, from always to never.
 */
namespace QuareRix.StalcraftClan.Utilities.Sitemap;

public enum SitemapChangeFrequency
{
    Always,
    Hourly,
    Daily,
    Weekly,
    Monthly,
    Yearly,
    Never
}
