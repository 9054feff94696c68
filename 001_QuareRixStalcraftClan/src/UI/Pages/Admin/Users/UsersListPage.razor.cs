/*
 * Renders the admin user list, where results are filtered by name, ID, roles and sort order, split
 * into pages, and kept in step with the URL query string. Input handlers change _searchFilter and
 * call PerformSearch, which navigates to a URL built by BuildQueryParams. That navigation changes
 * the query-bound parameters, so OnParametersSetAsync runs again: LoadQueryParams rebuilds the
 * filter from the URL, and LoadUserAccountsAsync fetches a page only when the filter or the page
 * number has changed. A user summary is fetched once and shown next to the filtered count. Both it
 * and the results must be present before the table replaces the loading skeleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Pages.Admin.Users;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Navigation;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.Utilities;
using static QuareRix.StalcraftClan.UI.Pages.Admin.Users.UsersListPage;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Users
{
    [Layout(typeof(AdminLayout))]
    [Route("/admin/users")]
    public class UsersListPage : PaginatedPageBase<UserAccountInfo>
    {
        /// <summary>
        /// The four query-bound properties are read only in LoadQueryParams. Their key names come
        /// from QueryParams, the same constants BuildQueryParams writes, so reading and writing the
        /// URL always use matching keys.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.ID)]
        public string QueryID { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Name)]
        public string QueryName { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Roles)]
        public string QueryRoles { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Sort)]
        public string QueryOrderBy { get; init; }

        /// <summary>
        /// The page size comes from the filter's Limit, so the pagination base class and the
        /// provider query use one value.
        /// </summary>
        protected override int ItemsPerPage => _searchFilter.Limit;
        /// <summary>
        /// Stays true until both the results and the summary have loaded, so a failed summary load
        /// leaves the inputs disabled and the skeleton showing. It disables every filter input and
        /// hides the table.
        /// </summary>
        public bool IsLoading => Loading || PaginatedResults == null || _summary == null;

        [Inject]
        private ILogger<UsersListPage> Log { get; set; }
        [Inject]
        private IUserAccountProvider Provider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// SearchIcon holds only path elements and BannedIcon holds a full svg element. Both are
        /// passed to MudBlazor as icon strings.
        /// </summary>
        private const string SearchIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
        private const string BannedIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>account-cancel</title><path d=\"M10 4A4 4 0 0 0 6 8A4 4 0 0 0 10 12A4 4 0 0 0 14 8A4 4 0 0 0 10 4M17.5 13C15 13 13 15 13 17.5C13 20 15 22 17.5 22C20 22 22 20 22 17.5C22 15 20 13 17.5 13M10 14C5.58 14 2 15.79 2 18V20H11.5A6.5 6.5 0 0 1 11 17.5A6.5 6.5 0 0 1 11.95 14.14C11.32 14.06 10.68 14 10 14M17.5 14.5C19.16 14.5 20.5 15.840 20.5 17.5C20.5 18.06 20.35 18.58 20.08 19L16 14.92C16.42 14.65 16.94 14.5 17.5 14.5M14.92 16L19 20.08C18.58 20.35 18.06 20.5 17.5 20.5C15.84 20.5 14.5 19.16 14.5 17.5C14.5 16.94 14.65 16.42 14.92 16Z\" /></svg>";

        /// <summary>
        /// This is the live filter that the inputs edit. It can hold an unsubmitted name or ID
        /// until Enter or the search adornment runs PerformSearch. LoadQueryParams then overwrites
        /// it from the URL.
        /// </summary>
        private UserAccountSearchFilter _searchFilter = new UserAccountSearchFilter();
        /// <summary>
        /// Holds a Clone() of the filter from the last fetch made while running on the client, or
        /// null before that. LoadQueryParams compares against it to decide whether a refetch is
        /// needed.
        /// </summary>
        private UserAccountSearchFilter _previousSearchFilter;
        /// <summary>
        /// Loaded once on the first parameter set and never refreshed while the component lives.
        /// </summary>
        private UserAccountsSummary _summary;

        /// <summary>
        /// Builds the markup by hand. Page metadata comes first, then the stack with four filter
        /// inputs and the top pagination controls. After that comes either a skeleton or the count
        /// header, the table and the bottom controls. Sequence numbers are fixed per source
        /// position so Blazor's diffing can match nodes between renders. Inside loops the same
        /// numbers repeat on each iteration, which is allowed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageMeta>(0);
            // The title includes CurrentPage, so each page of results gets its own title.
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.AdminPanelTitle("Users", CurrentPage));
            builder.AddComponentParameter(2, "SeoIndex", false);
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudGrid>(6);
                stack.AddComponentParameter(7, "Class", "align-content-center align-stretch");
                stack.AddAttribute(8, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(9);
                    grid.AddComponentParameter(10, "xs", 6);
                    grid.AddComponentParameter(11, "md", 3);
                    grid.AddAttribute(12, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(13);
                        item.AddComponentParameter(14, "Margin", Margin.Dense);
                        item.AddComponentParameter(15, "Variant", Variant.Outlined);
                        item.AddComponentParameter(16, "Label", "Name");
                        item.AddComponentParameter(17, "Placeholder", "*");
                        item.AddComponentParameter(18, "Class", "main-page-background");
                        item.AddComponentParameter(19, "Disabled", IsLoading);
                        item.AddComponentParameter(20, "Clearable", true);
                        item.AddComponentParameter(21, "MaxLength", UserAccountSearchFilter.MaxNameLength);
                        item.AddComponentParameter(22, "Adornment", Adornment.End);
                        // Name edits only update _searchFilter.Name. A search runs only on Enter
                        // or a click on the search adornment, and always restarts at page 1.
                        item.AddComponentParameter(23, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnNameOrIdEnterPress));
                        item.AddComponentParameter(24, "AdornmentIcon", SearchIcon);
                        item.AddComponentParameter(25, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNameOrIdButtonClick));
                        item.AddComponentParameter(26, "Value", _searchFilter.Name);
                        item.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchFilter.Name = value));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(29);
                    grid.AddComponentParameter(30, "xs", 6);
                    grid.AddComponentParameter(31, "md", 3);
                    grid.AddAttribute(32, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(33);
                        item.AddComponentParameter(34, "Value", _searchFilter.ID);
                        // ID edits go through OnIdChanged. That handler can reject the text, and
                        // because Value is bound to _searchFilter.ID, the field then shows the
                        // last accepted ID again on the next render.
                        item.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, OnIdChanged));
                        item.AddComponentParameter(36, "Margin", Margin.Dense);
                        item.AddComponentParameter(37, "Variant", Variant.Outlined);
                        item.AddComponentParameter(38, "Label", "ID");
                        item.AddComponentParameter(39, "Placeholder", "*");
                        item.AddComponentParameter(40, "Class", "main-page-background");
                        item.AddComponentParameter(41, "Disabled", IsLoading);
                        item.AddComponentParameter(42, "Clearable", true);
                        item.AddComponentParameter(43, "MaxLength", UserAccountSearchFilter.MaxIdLength);
                        item.AddComponentParameter(44, "Adornment", Adornment.End);
                        item.AddComponentParameter(45, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnNameOrIdEnterPress));
                        item.AddComponentParameter(46, "AdornmentIcon", SearchIcon);
                        item.AddComponentParameter(47, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNameOrIdButtonClick));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(49);
                    grid.AddComponentParameter(50, "xs", 6);
                    grid.AddComponentParameter(51, "md", 3);
                    grid.AddAttribute(52, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudSelect<string>>(53);
                        item.AddComponentParameter(54, "Label", "Roles");
                        // Unlike the text fields, a role change searches at once through
                        // OnRolesChanged.
                        item.AddComponentParameter(55, "SelectedValues", (IEnumerable<string>)_searchFilter.Roles);
                        item.AddComponentParameter(56, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<string>>(this, OnRolesChanged));
                        item.AddComponentParameter(57, "Placeholder", "All");
                        item.AddComponentParameter(58, "Class", "main-page-background");
                        item.AddComponentParameter(59, "Disabled", IsLoading);
                        item.AddComponentParameter(60, "Variant", Variant.Outlined);
                        item.AddComponentParameter(61, "MultiSelection", true);
                        item.AddComponentParameter(62, "SelectAll", true);
                        item.AddComponentParameter(63, "Clearable", true);
                        item.AddComponentParameter(64, "Margin", Margin.Dense);
                        item.AddAttribute(65, "ChildContent", (RenderFragment)(select =>
                        {
                            // Builds one option for each role in UserRoles.All, with the role
                            // string used as both value and label.
                            foreach (string role in UserRoles.All)
                            {
                                select.OpenComponent<MudSelectItem<string>>(66);
                                select.AddComponentParameter(67, "Value", role);
                                select.AddAttribute(68, "ChildContent", (RenderFragment)(option => option.AddContent(69, role)));
                                select.CloseComponent();
                            }
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(71);
                    grid.AddComponentParameter(72, "xs", 6);
                    grid.AddComponentParameter(73, "md", 3);
                    grid.AddAttribute(74, "ChildContent", (RenderFragment)(item =>
                    {
                        // Offers only the two first-login sort orders. OnOrderByChanged keeps the
                        // current page when the order changes.
                        item.OpenComponent<MudSelect<UserSort>>(75);
                        item.AddComponentParameter(76, "Label", "Order By");
                        item.AddComponentParameter(77, "Value", _searchFilter.Sort);
                        item.AddComponentParameter(78, "ValueChanged", EventCallback.Factory.Create<UserSort>(this, OnOrderByChanged));
                        item.AddComponentParameter(79, "Class", "main-page-background");
                        item.AddComponentParameter(80, "Disabled", IsLoading);
                        item.AddComponentParameter(81, "Variant", Variant.Outlined);
                        item.AddComponentParameter(82, "MultiSelection", false);
                        item.AddComponentParameter(83, "SelectAll", false);
                        item.AddComponentParameter(84, "Margin", Margin.Dense);
                        item.AddAttribute(85, "ChildContent", (RenderFragment)(select =>
                        {
                            select.OpenComponent<MudSelectItem<UserSort>>(86);
                            select.AddComponentParameter(87, "Value", UserSort.FirstLoginDateDesc);
                            select.AddAttribute(88, "ChildContent", (RenderFragment)(option => option.AddContent(89, UserSort.FirstLoginDateDesc.GetDisplayName())));
                            select.CloseComponent();

                            select.OpenComponent<MudSelectItem<UserSort>>(91);
                            select.AddComponentParameter(92, "Value", UserSort.FirstLoginDateAsc);
                            select.AddAttribute(93, "ChildContent", (RenderFragment)(option => option.AddContent(94, UserSort.FirstLoginDateAsc.GetDisplayName())));
                            select.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                stack.CloseComponent();

                // The top pagination controls are rendered even while loading.
                stack.AddContent(96, RenderPaginationControls());

                if (IsLoading)
                {
                    stack.OpenComponent<MudSkeleton>(97);
                    stack.AddComponentParameter(98, "SkeletonType", SkeletonType.Rectangle);
                    stack.AddComponentParameter(99, "Height", "750px");
                    stack.AddComponentParameter(100, "Animation", Animation.Wave);
                    stack.CloseComponent();
                    // This return leaves only the stack's child-content lambda. BuildRenderTree
                    // still closes the MudStack, and the header, table and lower controls are
                    // skipped for this render.
                    return;
                }

                stack.OpenComponent<MudItem>(101);
                stack.AddComponentParameter(102, "xs", 12);
                stack.AddComponentParameter(103, "Class", "align-center");
                stack.AddAttribute(104, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(105);
                    item.AddComponentParameter(106, "Typo", Typo.h5);
                    item.AddAttribute(107, "ChildContent", (RenderFragment)(text =>
                    {
                        // Shows the filtered count against the overall total, e.g. "12 Users / 340
                        // Total" when 12 accounts match out of 340 in the summary.
                        text.AddContent(108, PaginatedResults.TotalCount);
                        text.AddContent(109, " Users / ");
                        text.AddContent(110, _summary.TotalUsersCount);
                        text.AddContent(111, " Total");
                    }));
                    item.CloseComponent();
                }));
                stack.CloseComponent();

                stack.OpenComponent<MudSimpleTable>(112);
                stack.AddComponentParameter(113, "Hover", true);
                stack.AddAttribute(114, "ChildContent", (RenderFragment)(table =>
                {
                    // A static header with seven columns. The last column is unlabeled and holds
                    // the View button.
                    table.AddMarkupContent(115, "<thead><tr><th>Login Name</th>\n                    <th>Display Name</th>\n                    <th>First Login</th>\n                    <th>Characters</th>\n                    <th>Roles</th>\n                    <th>Banned</th>\n                    <th></th></tr></thead>\n            ");
                    table.OpenElement(116, "tbody");
                    foreach (UserAccountInfo account in PaginatedResults.Items)
                    {
                        table.OpenElement(117, "tr");

                        table.OpenElement(118, "td");
                        table.AddContent(119, account.ExboLoginName);
                        table.CloseElement();

                        table.OpenElement(121, "td");
                        table.AddContent(122, account.ExboDisplayName);
                        table.CloseElement();

                        table.OpenElement(124, "td");
                        table.OpenComponent<InlineTimestamp>(125);
                        table.AddComponentParameter(126, "Timestamp", account.FirstLoginTimestamp);
                        table.AddComponentParameter(127, "DisableHighlight", true);
                        table.AddComponentParameter(128, "DisablePadding", true);
                        table.AddComponentParameter(129, "Format", TimestampFormat.ShortDate);
                        table.AddComponentParameter(130, "EnableTooltip", true);
                        table.AddComponentParameter(131, "TooltipFormat", TimestampFormat.LongDateTime);
                        table.CloseComponent();
                        table.CloseElement();

                        table.OpenElement(133, "td");
                        // Null KnownCharacters shows "??", so missing character data looks
                        // different from an account with zero characters.
                        if (account.KnownCharacters == null)
                            table.AddContent(134, "??");
                        else
                        {
                            table.OpenComponent<MudTooltip>(135);
                            // The tooltip joins the distinct "Name (Region)" strings. The visible
                            // number is Count() over the whole KnownCharacters sequence.
                            table.AddComponentParameter(136, "Text", string.Join(", ", account.KnownCharacters.Select(c => $"{c.Name} ({c.Region})").Distinct()));
                            table.AddComponentParameter(137, "Color", Color.Dark);
                            table.AddComponentParameter(138, "Placement", Placement.Start);
                            table.AddAttribute(139, "ChildContent", (RenderFragment)(tooltip => tooltip.AddContent(140, account.KnownCharacters.Count())));
                            table.CloseComponent();
                        }
                        table.CloseElement();

                        table.OpenElement(142, "td");
                        // Null roles render as an empty cell instead of throwing.
                        table.AddContent(143, string.Join(", ", account.Roles ?? Enumerable.Empty<string>()));
                        table.CloseElement();

                        table.OpenElement(145, "td");
                        // Non-banned accounts leave the cell empty.
                        if (account.IsBanned)
                        {
                            table.OpenComponent<MudIcon>(146);
                            table.AddComponentParameter(147, "Color", Color.Error);
                            table.AddComponentParameter(148, "Icon", BannedIcon);
                            table.AddComponentParameter(149, "Size", Size.Medium);
                            table.AddComponentParameter(150, "Title", "User is Banned");
                            table.CloseComponent();
                        }
                        table.CloseElement();

                        table.OpenElement(152, "td");
                        table.OpenComponent<MudButton>(153);
                        // LinkBuilder.Admin.GetUserLink builds the detail page URL from the
                        // account.
                        table.AddComponentParameter(154, "Href", LinkBuilder.Admin.GetUserLink(account));
                        table.AddComponentParameter(155, "Variant", Variant.Outlined);
                        table.AddComponentParameter(156, "Color", Color.Primary);
                        table.AddAttribute(157, "ChildContent", (RenderFragment)(button => button.AddContent(158, "View")));
                        table.CloseComponent();
                        table.CloseElement();

                        table.CloseElement();
                    }
                    table.CloseElement();
                }));
                stack.CloseComponent();

                // The pagination controls repeat under the table, followed by the page-jump
                // controls, and both appear only once data has loaded.
                stack.AddContent(159, RenderPaginationControls());
                stack.AddContent(160, RenderPageJumpControls());
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on the first load and again each time navigation changes the query string. The
        /// summary and user loads run at the same time. The finally block still clears the loading
        /// state and calls the base method if a load throws.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                ToggleLoading(true);

                // The summary is fetched only while _summary is null, so later searches reuse it.
                Task summaryTask = _summary == null ? LoadSummaryAsync() : Task.CompletedTask;
                // LoadQueryParams must come first. It is the step that copies the URL into
                // _searchFilter, and because of the short-circuit, HasPageChanged is checked only
                // when the filter is unchanged. Either case fetches RequestedPageNumber.
                Task usersTask = LoadQueryParams() || HasPageChanged ? LoadUserAccountsAsync(RequestedPageNumber) : Task.CompletedTask;

                await Task.WhenAll(summaryTask, usersTask);
            }
            finally
            {
                // Falls back to an empty page when no load ran or one failed, so IsLoading can
                // clear and the table renders with no rows.
                PaginatedResults ??= PaginatedResults<UserAccountInfo>.Empty();
                // The base method runs after PaginatedResults has a value, so whatever it does
                // with the results sees a non-null value.
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }

        private async Task LoadSummaryAsync()
        {
            _summary = await Provider.GetUsersSummaryAsync();
        }


        /// <summary>
        /// Fetches nothing itself. It pushes a new history entry with the filter's query string
        /// without a full reload, and the parameter update that follows triggers the fetch in
        /// OnParametersSetAsync.
        /// </summary>
        private void PerformSearch(int page)
        {
            NavigateToPage(page, BuildQueryParams(), forceLoad: false, replace: false);
            ToggleLoading(false);
        }

        /// <summary>
        /// Sets the filter's Skip from the page number and Limit, then asks the provider for that
        /// slice. The loading flag wraps the call, and the finally block clears it even when
        /// FindAsync throws.
        /// </summary>
        private async Task LoadUserAccountsAsync(int page)
        {
            if (RenderLocation.IsClient)
                Log.LogDebug("Requesting users from the server");
            ToggleLoading(true);

            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(page, _searchFilter.Limit);
            try
            {
                PaginatedResults = await Provider.FindAsync(_searchFilter);
                // The snapshot is stored only when running on the client. A fetch during server
                // rendering therefore leaves no snapshot for LoadQueryParams to compare against.
                if (RenderLocation.IsClient)
                {
                    _previousSearchFilter = (UserAccountSearchFilter)_searchFilter.Clone();
                    Log.LogDebug("{Count} users received from the server", PaginatedResults.Count);
                }
            }
            finally
            {
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// Keys other than Enter are ignored, so typing alone never starts a search.
        /// </summary>
        private void OnNameOrIdEnterPress(KeyboardEventArgs e)
        {
            if (!e.IsEnter())
                return;
            this.PerformSearch(1);
        }

        /// <summary>
        /// A click on the search adornment of either text field runs the same search as Enter, from
        /// page 1.
        /// </summary>
        private void OnNameOrIdButtonClick() => this.PerformSearch(1);

        /// <summary>
        /// Blank or whitespace text clears the ID filter. Any other text is accepted only if it
        /// parses as a long or a Base64Guid; otherwise the previous ID stays.
        /// </summary>
        private void OnIdChanged(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                _searchFilter.ID = null;
                return;
            }

            // Parsing uses the raw text and the stored value is trimmed. For example, " 42 "
            // parses as a long and is stored as "42".
            if (long.TryParse(value, out _) || Base64Guid.TryParse(value, out _))
                _searchFilter.ID = value.Trim();
        }

        /// <summary>
        /// Skips the search when the selection matches the current roles according to Same.
        /// Otherwise it copies the selection into an array and searches from page 1, because the
        /// old page may not exist under the new filter.
        /// </summary>
        private void OnRolesChanged(IEnumerable<string> roles)
        {
            if (roles.Same(_searchFilter.Roles))
                return;

            _searchFilter.Roles = roles.ToArray();
            this.PerformSearch(1);
        }

        /// <summary>
        /// Re-selecting the current order does nothing. A new order keeps CurrentPage instead of
        /// returning to page 1.
        /// </summary>
        private void OnOrderByChanged(UserSort sort)
        {
            if (sort == _searchFilter.Sort)
                return;

            _searchFilter.Sort = sort;
            this.PerformSearch(CurrentPage);
        }

        /// <summary>
        /// Rebuilds every field of the filter from the page number and the query-bound properties,
        /// dropping unsubmitted input edits. It returns true when the result differs, by the
        /// filter's Equals, from the last snapshot.
        /// </summary>
        private bool LoadQueryParams()
        {
            // Skip comes from the requested page and the page size, so the same filter values on
            // another page give a different Skip.
            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(RequestedPageNumber, this.ItemsPerPage);
            _searchFilter.Limit = this.ItemsPerPage;

            _searchFilter.ID = this.QueryID;
            _searchFilter.Name = this.QueryName;

            // Splits on commas and drops empty pieces, so "admin,,mod" becomes ["admin", "mod"]. A
            // missing parameter gives an empty array, never null.
            _searchFilter.Roles = this.QueryRoles?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();

            // A missing or unparseable sort value falls back to FirstLoginDateDesc, the same default that
            // BuildQueryParams leaves out.
            _searchFilter.Sort = UserSortExtensions.TryParseQueryStringValue(this.QueryOrderBy, true, out UserSort sort) ? sort : UserSort.FirstLoginDateDesc;

            return !_searchFilter.Equals(_previousSearchFilter);
        }

        /// <summary>
        /// Default or blank values map to null, so LoadQueryParams reads the URL back into the same
        /// filter. Roles ["a", "b"] become "a,b", and Sort is emitted only when it is not FirstLoginDateDesc.
        /// </summary>
        public Dictionary<string, object> BuildQueryParams() => new Dictionary<string, object>(capacity: 6, StringComparer.OrdinalIgnoreCase)
        {
            [QueryParams.ID] = string.IsNullOrWhiteSpace(_searchFilter.ID) ? null : _searchFilter.ID.Trim(),
            [QueryParams.Name] = string.IsNullOrWhiteSpace(_searchFilter.Name) ? null : _searchFilter.Name?.Trim(),
            [QueryParams.Roles] = _searchFilter.Roles?.Any() != true ? null : string.Join(',', _searchFilter.Roles),
            [QueryParams.Sort] = _searchFilter.Sort == UserSort.FirstLoginDateDesc ? null : _searchFilter.Sort.ToQueryStringValue(),
        };

        /// <summary>
        /// These key names are used both by SupplyParameterFromQuery and by BuildQueryParams.
        /// Renaming one changes the URL key on both sides.
        /// </summary>
        private static class QueryParams
        {
            public const string Name = "name";
            public const string ID = "id";
            public const string Roles = "roles";
            public const string Sort = "sort";
        }
    }
}
