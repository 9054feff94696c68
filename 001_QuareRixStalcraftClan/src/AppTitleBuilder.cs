/*
 * Builds browser-style window titles from sections joined by separators: the page-specific part
 * comes first, then an optional page number, then the app name and a suffix. Every public builder
 * shares one per-thread StringBuilder. Each fills it, returns its text and clears it in a finally
 * block, so the next call starts empty even if an earlier one threw. AppendSection adds a
 * separator only when something precedes it, so missing parts leave no dangling separators.
 */
using System.Text;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan
{
    public static class AppTitleBuilder
    {
        public const string DefaultSectionSeparator = " - ";
        public const string AlternativeSectionSeparator = " | ";

        /// <summary>
        /// ThreadStatic fields get no per-thread initializer, so each method creates the builder on
        /// first use with ??=. Keeping one builder per thread stops concurrent calls from mixing
        /// their text.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder? _builder;

        public static string Default
            => StalcraftClanTitle(null);
        public static string None
            => string.Empty;

        /// <summary>
        /// When fullTitle is false, null is passed instead of the finder suffix, and AppendSection
        /// skips it, leaving just the app name.
        /// </summary>
        public static string StalcraftClanTitle(string? pageTitle, int pageNumber = 0, bool fullTitle = true)
            => BuildDefaultAppTitle(pageTitle, AppInfo.Name, pageNumber, fullTitle ? "Stalcraft Clan & Player Finder" : null!);

        public static string AdminPanelTitle(string? pageTitle = null, int pageNumber = 0)
            => BuildDefaultAppTitle(pageTitle, AppInfo.Name, pageNumber, "Admin Panel");

        /// <summary>
        /// Example: category "Clans" with two regions A and B gives "Clans on A + B | &lt;app
        /// name&gt; Leaderboards". A null category forces the full title, giving "&lt;app name&gt;
        /// Leaderboards".
        /// </summary>
        public static string LeaderboardsTitle(string category, StalcraftRegion regions, bool fullTitle = true)
        { 
            _builder ??= new StringBuilder();
            try
            {
                if (category is not null)
                {
                    _builder.Append(category);
                    // Unknown regions add no " on ..." clause at all.
                    if (regions != StalcraftRegion.Unknown)
                    {
                        _builder.Append(" on ");
                        if (regions.IsSingleRegion())
                            _builder.Append(regions.GetDisplayName());
                        else
                            _builder.Append(string.Join(" + ", regions.GetSetFlagsValues()));
                    }
                }
                else
                    fullTitle = true;

                if (fullTitle)
                {
                    _builder.AppendSection(AppInfo.Name, AlternativeSectionSeparator);
                    // Appended directly rather than as a section, so it follows the app name after
                    // a plain space with no separator.
                    _builder.Append(" Leaderboards");
                }

                return _builder.ToString();
            }
            finally
            {
                _builder.Clear();
            }
        }

        public static string EmissionTrackerTitle(string? pageTitle, int pageNumber = 0, bool fullTitle = true)
        {
            _builder ??= new StringBuilder();
            try
            {
                // A null page title appends nothing, so the title may start at the page number or
                // at the tracker name.
                _builder.Append(pageTitle);
                _builder.AppendPageNumber(pageNumber, DefaultSectionSeparator);
                if (fullTitle)
                    _builder.AppendSection("Stalcraft Emission Tracker", AlternativeSectionSeparator);
                else
                    _builder.AppendSection(AppInfo.Name, AlternativeSectionSeparator);
                return _builder.ToString();
            }
            finally
            {
                _builder.Clear();
            }
        }

        public static string GuidesTitle(string? pageTitle, int pageNumber = 0)
        {
            _builder ??= new StringBuilder();
            try
            {
                if (!string.IsNullOrEmpty(pageTitle))
                    _builder.Append(pageTitle);
                _builder.AppendPageNumber(pageNumber, DefaultSectionSeparator);
                _builder.AppendSection(AppInfo.Name, AlternativeSectionSeparator);
                return _builder.ToString();
            }
            finally
            {
                _builder.Clear();
            }
        }

        /// <summary>
        /// Example: ("Clans", name, 2, "Admin Panel") yields "Clans - Page 2 | name - Admin Panel".
        /// With a blank app title, the extension follows after " | " instead.
        /// </summary>
        private static string BuildDefaultAppTitle(string? pageTitle, string? appTitle, int pageNumber, string titleExtension)
        {
            _builder ??= new StringBuilder();
            try
            {
                if (!string.IsNullOrWhiteSpace(pageTitle))
                    _builder.Append(pageTitle);
                _builder.AppendPageNumber(pageNumber, DefaultSectionSeparator);
                if (!string.IsNullOrWhiteSpace(appTitle))
                {
                    _builder.AppendSection(appTitle, AlternativeSectionSeparator);
                    _builder.AppendSection(titleExtension, DefaultSectionSeparator);
                }
                else
                {
                    _builder.AppendSection(titleExtension, AlternativeSectionSeparator);
                }
                return _builder.ToString();
            }
            finally
            {
                _builder.Clear();
            }
        }

        private static void AppendPageNumber(this StringBuilder builder, int pageNumber, string sectionSeparator = DefaultSectionSeparator)
        {
            // Pages 0 and 1 add nothing, so first pages and unpaged titles carry no page label.
            if (pageNumber <= 1)
                return;
            builder.AppendSection($"Page {pageNumber}", sectionSeparator);
        }
        private static void AppendSection(this StringBuilder builder, string? section, string sectionSeparator = DefaultSectionSeparator)
        {
            if (string.IsNullOrWhiteSpace(section))
                return;
            if (builder.Length > 0)
                builder.Append(sectionSeparator);
            builder.Append(section);
        }
    }
}
