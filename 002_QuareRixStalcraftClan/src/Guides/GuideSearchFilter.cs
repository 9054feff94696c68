using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Guides
{
    /// <summary>Data needed for filtering results of guides</summary>
    public sealed class GuideSearchFilter : PaginationFilter
    {
        /// <summary>Text search filter; filters the results by name and slug</summary>
        public string? Text { get; set; }

        /// <inheritdoc/>
        protected override void OnBuildingQueryString(IList<QueryStringParam> queryParams)
        {
            // Whitespace-only text is left out of the query string, so it behaves the same as no
            // filter at all.
            if (!string.IsNullOrWhiteSpace(Text))
                queryParams.Add(new QueryStringParam(nameof(Text), Text));
        }
    }
}
