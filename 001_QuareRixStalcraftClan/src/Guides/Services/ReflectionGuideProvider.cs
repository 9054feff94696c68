/*
 * Serves guide metadata discovered by reflection: public, concrete component classes in
 * IndexPage's assembly that carry GuidePageAttribute become GuideInfo entries. The scan runs once,
 * on first lookup, under a lock, and its result is cached as a slug-keyed dictionary that ignores
 * case. FindGuidesAsync filters the cache by text and pages it, and GetGuideAsync looks up one
 * slug. Both return completed tasks and ignore the cancellation token. Log messages are written
 * only when rendering on the client.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using QuareRix.StalcraftClan.UI.Pages;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Guides.Services
{
    internal sealed class ReflectionGuideProvider : IGuideProvider
    {
        private readonly ILogger _log;
        private readonly IRenderLocation _renderLocation;

        /// <summary>
        /// Null until the first scan. Once set it is never replaced, so later readers see the same
        /// dictionary.
        /// </summary>
        private IReadOnlyDictionary<string, GuideInfo>? _cachedGuides;
        private readonly object _cacheLock = new object();

        public ReflectionGuideProvider(ILogger<ReflectionGuideProvider> log, IRenderLocation renderLocation)
        {
            _log = log;
            _renderLocation = renderLocation;
        }

        public Task<PaginatedResults<GuideInfo>> FindGuidesAsync(GuideSearchFilter filter, CancellationToken cancellationToken = default)
        {
            // A null filter becomes an empty one: no text filter, and the default Skip and Limit
            // of that type.
            filter ??= new GuideSearchFilter();
            using IDisposable _ = _log.BeginScope(new Dictionary<string, object>()
            {
                [$"Filter.{nameof(filter.Text)}"] = filter.Text,
                [$"Pagination.{nameof(filter.Skip)}"] = filter.Skip,
                [$"Pagination.{nameof(filter.Limit)}"] = filter.Limit
            });
            if (_renderLocation.IsClient)
                _log.LogTrace("Getting {Count} guides", filter.Limit);

            // Filtering is lazy, so the text match runs once for the page and again for the Count.
            IEnumerable<GuideInfo> guides = GetGuidesInternal().Values;
            if (!string.IsNullOrWhiteSpace(filter.Text))
                guides = guides.Where(guide => GuideContains(guide, filter.Text));

            // The count passed is that of the guides matching the text filter, taken before paging.
            PaginatedResults<GuideInfo> results = new PaginatedResults<GuideInfo>(guides.Skip(filter.Skip).Take(filter.Limit), guides.Count());
            return Task.FromResult(results);
        }

        public Task<GuideInfo?> GetGuideAsync(string slug, CancellationToken cancellationToken = default)
        {
            if (_renderLocation.IsClient)
                _log.LogTrace("Getting guide {Slug}", slug);
            // The lookup ignores case because of the dictionary comparer. An unknown slug leaves
            // guide null, and null is returned.
            GetGuidesInternal().TryGetValue(slug, out GuideInfo? guide);
            return Task.FromResult(guide);
        }

        /// <summary>
        /// A guide matches if any field contains the text, ignoring case. Null tag or keyword lists
        /// count as no match.
        /// </summary>
        private static bool GuideContains(GuideInfo guide, string text) =>
            guide.Name.Contains(text, StringComparison.InvariantCultureIgnoreCase)
                || guide.Slug.Contains(text, StringComparison.InvariantCultureIgnoreCase)
                || guide.Summary.Contains(text, StringComparison.InvariantCultureIgnoreCase)
                || (guide.Tags?.Any(t => t.Contains(text, StringComparison.InvariantCultureIgnoreCase)) ?? false)
                || (guide.AdditionalKeywords?.Any(k => k.Contains(text, StringComparison.InvariantCultureIgnoreCase)) ?? false);

        private IReadOnlyDictionary<string, GuideInfo> GetGuidesInternal()
        {
            lock (_cacheLock)
            {
                if (_cachedGuides is null)
                {
                    if (_renderLocation.IsClient)
                        _log.LogDebug("Scanning assembly for guide pages");
                    // ExportedTypes limits the scan to public types. Attributes other than the
                    // guide page attribute are optional and may be null.
                    IEnumerable<GuideInfo> guides = typeof(IndexPage).Assembly.ExportedTypes
                        .Where(type => type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(ComponentBase)))
                        .Select(type => new PageData(
                            type,
                            type.GetCustomAttribute<GuidePageAttribute>(),
                            type.GetCustomAttribute<GuideTagsAttribute>(),
                            type.GetCustomAttribute<GuideKeywordsAttribute>(),
                            type.GetCustomAttribute<GuideAuthorAttribute>()
                        ))
                        .Where(page => page.IsGuidePage())
                        .Select(page => new GuideInfo(page.Guide!.Name, page.Guide.Slug, page.Tags?.Tags, page.Keywords?.Keywords)
                        {
                            Summary = page.Guide.Summary ?? string.Empty,
                            Author = CreateAuthorInfo(page.Author)
                        });
                    // ToDictionary throws when two slugs are equal ignoring case. The cache then
                    // stays null, and the next call scans again.
                    _cachedGuides = guides.ToDictionary(guide => guide.Slug, StringComparer.InvariantCultureIgnoreCase);
                    if (_renderLocation.IsClient)
                        _log.LogDebug("{Count} guide pages found", _cachedGuides.Count);
                }
            }
            return _cachedGuides;
        }

        /// <summary>
        /// A name matching a predefined author takes that author's stored name and affiliate flag.
        /// Any other name is kept as given and marked non-affiliate.
        /// </summary>
        internal static GuideInfo.AuthorInfo? CreateAuthorInfo(GuideAuthorAttribute? attribute)
        {
            if (attribute is null)
                return null;
            GuidePredefinedAuthor? author = GuidePredefinedAuthor.GetByName(attribute.Name);
            if (author is null)
                return new GuideInfo.AuthorInfo(attribute.Name)
                {
                    IsAffiliate = false
                };
            return new GuideInfo.AuthorInfo(author.Name)
            {
                IsAffiliate = author.IsAffiliate
            };
        }

        /// <summary>
        /// Holds one candidate type with its guide attributes, so the filter and projection read
        /// them from a single reflection pass.
        /// </summary>
        private record PageData(Type PageType, GuidePageAttribute? Guide, GuideTagsAttribute? Tags, GuideKeywordsAttribute? Keywords, GuideAuthorAttribute? Author)
        {
            public bool IsGuidePage() => Guide is not null;
        }
    }
}
