/*
 * Shows one user account in the admin panel and lets an authorised admin edit its login name,
 * display name and roles, or ban and unban it. Each time parameters are set, the route's ID is
 * parsed, the account is fetched, and the permission flags are worked out before anything else
 * uses them. The fetched account is held next to two request copies: an untouched baseline and an
 * editable copy bound to the form. Save, Ban and Unban all send the edit copy through
 * SaveEditAsync. The server's reply is then loaded through the same setter, so the baseline and
 * edit copies always restart from saved data. Rendering is built by hand on a RenderTreeBuilder
 * and splits into helper methods for the grid, card, details, role options, character list and
 * action buttons.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Collections;
using System.Runtime.ExceptionServices;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.Policies;
using QuareRix.StalcraftClan.UI.Components.Admin.Users;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Components.Meta;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Users
{
    [Layout(typeof(AdminLayout))]
    [Route("/admin/users/{requestedId}")]
    public class ViewUserPage : PageBase
    {
        /// <summary>
        /// Inline SVG markup used as the icon for the banned notice and for both the Ban and Unban
        /// buttons.
        /// </summary>
        private const string AccountCancelIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>account-cancel</title><path d=\"M10 4A4 4 0 0 0 6 8A4 4 0 0 0 10 12A4 4 0 0 0 14 8A4 4 0 0 0 10 4M17.5 13C15 13 13 15 13 17.5C13 20 15 22 17.5 22C20 22 22 20 22 17.5C22 15 20 13 17.5 13M10 14C5.58 14 2 15.79 2 18V20H11.5A6.5 6.5 0 0 1 11 17.5A6.5 6.5 0 0 1 11.95 14.14C11.32 14.06 10.68 14 10 14M17.5 14.5C19.16 14.5 20.5 15.84 20.5 17.5C20.5 18.06 20.35 18.58 20.08 19L16 14.92C16.42 14.65 16.94 14.5 17.5 14.5M14.92 16L19 20.08C18.58 20.35 18.06 20.5 17.5 20.5C15.84 20.5 14.5 19.16 14.5 17.5C14.5 16.94 14.65 16.42 14.92 16Z\" /></svg>";
        /// <summary>
        /// Inline SVG markup, used only as the icon of the "Admin" breadcrumb.
        /// </summary>
        private const string ShieldKeyIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>shield-key</title><path d=\"M12,8A1,1 0 0,1 13,9A1,1 0 0,1 12,10A1,1 0 0,1 11,9A1,1 0 0,1 12,8M21,11C21,16.55 17.16,21.74 12,23C6.84,21.74 3,16.55 3,11V5L12,1L21,5V11M12,6A3,3 0 0,0 9,9C9,10.31 9.83,11.42 11,11.83V18H13V16H15V14H13V11.83C14.17,11.42 15,10.31 15,9A3,3 0 0,0 12,6Z\" /></svg>";
        /// <summary>
        /// Inline SVG markup, used only as the icon of the "Users" breadcrumb.
        /// </summary>
        private const string AccountSupervisorIcon = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>account-supervisor-circle-outline</title><path d=\"M12.5 10C12.5 8.34 11.16 7 9.5 7C7.86 7 6.5 8.34 6.5 10C6.5 11.64 7.86 13 9.5 13C11.16 13 12.5 11.64 12.5 10M9.5 11C8.96 11 8.5 10.54 8.5 10C8.5 9.44 8.96 9 9.5 9C10.06 9 10.5 9.44 10.5 10C10.5 10.54 10.06 11 9.5 11M16 13C17.12 13 18 12.1 18 11C18 9.88 17.12 9 16 9C14.9 9 14 9.88 14 11C14 12.1 14.9 13 16 13M12 2C6.5 2 2 6.5 2 12C2 17.5 6.5 22 12 22C17.5 22 22 17.5 22 12C22 6.5 17.5 2 12 2M5.85 17.11C6.53 16.57 8.12 16 9.5 16C9.58 16 9.66 16 9.74 16C10 15.37 10.41 14.72 11.04 14.15C10.5 14.05 9.95 14 9.5 14C8.21 14 6.12 14.44 4.78 15.42C4.28 14.38 4 13.22 4 12C4 7.58 7.59 4 12 4C16.41 4 20 7.58 20 12C20 13.19 19.73 14.33 19.25 15.36C18.25 14.77 16.89 14.5 16 14.5C14.5 14.5 11.5 15.3 11.5 17.19V19.97C9.24 19.84 7.22 18.76 5.85 17.11Z\" /></svg>";
        /// <summary>
        /// SVG fragment used as the last breadcrumb's icon when an account was found.
        /// </summary>
        private const string AccountCircleIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 4c1.93 0 3.5 1.57 3.5 3.5S13.93 13 12 13s-3.5-1.57-3.5-3.5S10.07 6 12 6zm0 14c-2.03 0-4.43-.82-6.14-2.88C7.55 15.8 9.68 15 12 15s4.45.8 6.14 2.12C16.43 19.18 14.03 20 12 20z\"/></g>";
        /// <summary>
        /// SVG fragment used as the last breadcrumb's icon when no account was found.
        /// </summary>
        private const string NoAccountsIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M15.18,10.94c0.2-0.44,0.32-0.92,0.32-1.44C15.5,7.57,13.93,6,12,6c-0.52,0-1,0.12-1.44,0.32L15.18,10.94z\"/><path d=\"M12,2C6.48,2,2,6.48,2,12s4.48,10,10,10s10-4.48,10-10S17.52,2,12,2z M12,15c-2.32,0-4.45,0.8-6.14,2.12 C4.7,15.73,4,13.95,4,12c0-1.85,0.63-3.55,1.69-4.9l2.86,2.86c0.21,1.56,1.43,2.79,2.99,2.99l2.2,2.2C13.17,15.05,12.59,15,12,15z M18.31,16.9L7.1,5.69C8.45,4.63,10.15,4,12,4c4.42,0,8,3.58,8,8C20,13.85,19.37,15.54,18.31,16.9z\"/></g></g>";

        /// <summary>
        /// Shows the "User saved!" snackbar after a successful update.
        /// </summary>
        [Inject]
        private ISnackbar Notifications { get; set; }
        /// <summary>
        /// Loads the account by ID and sends updates; both calls return the account state that the
        /// page then shows.
        /// </summary>
        [Inject]
        private IUserAccountProvider Provider { get; set; }
        /// <summary>
        /// Opens the ban confirmation dialog.
        /// </summary>
        [Inject]
        private IDialogService Dialogs { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        /// <summary>
        /// Runs the policy checks that fill _canAssignAdmins and _canBanUnban.
        /// </summary>
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Raw route value from "/admin/users/{requestedId}". Only a value that Base64Guid.TryParse
        /// accepts leads to a lookup.
        /// </summary>
        [Parameter]
        public string? RequestedID { get; set; }
        /// <summary>
        /// Rebuilt at the end of every OnParametersSetAsync. The same list feeds both the visible
        /// breadcrumbs and the structured-data breadcrumbs.
        /// </summary>
        private List<BreadcrumbItem>? _breadcrumbs;
        /// <summary>
        /// The account as the server last returned it. It stays null while the first load is
        /// running or when no account matched; the render code uses that null to choose between the
        /// skeleton and the "not found" alert.
        /// </summary>
        private UserAccountInfo? _account;
        /// <summary>
        /// Form-bound copy that the text fields and role select change in place. Ban and Unban
        /// replace it with a fresh request built from _account.
        /// </summary>
        private UserAccountUpdateRequest? _editRequest;
        /// <summary>
        /// Separate baseline built from the same account. HasChanges compares the edit copy against
        /// it, so the two must be different instances, or an edit would change the baseline as
        /// well.
        /// </summary>
        private UserAccountUpdateRequest? _originalState;
        
        /// <summary>
        /// Result of CanAssignAdminRolesPolicy for the current admin, not for the viewed account.
        /// It enables the "Admin" role option and the Admin-role guard in CanSave.
        /// </summary>
        private bool _canAssignAdmins;
        /// <summary>
        /// Result of CanBanUserPolicy checked against the viewed account. It is combined with the
        /// self check in CanBanOrUnban.
        /// </summary>
        private bool _canBanUnban;

        private string Title => _account != null ? $"User: {_account?.GetDisplayName()}" : "User not found";
        /// <summary>
        /// Also blocks admins from banning or unbanning themselves. It reads _account without a
        /// null check, so it is only read from RenderActions and the ban handlers, which run only
        /// once an account is loaded.
        /// </summary>
        private bool CanBanOrUnban => _canBanUnban && _account.ID != UserContext.CurrentUser.ID;

        /// <summary>
        /// Renders the page metadata first, with SEO indexing turned off and breadcrumb structured
        /// data as child content, and then the grid that holds the visible page.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.AdminPanelTitle(Title, 0));
            builder.AddComponentParameter(2, "SeoIndex", false);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(meta =>
            {
                meta.OpenComponent<BreadcrumbsStructuredData>(4);
                meta.AddComponentParameter(5, "Items", (IEnumerable<BreadcrumbItem>)_breadcrumbs);
                meta.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderGridContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Three outcomes. With no account and Loading false, only the breadcrumbs and an error
        /// alert appear. With no account while loading, a progress bar and a 600px skeleton appear.
        /// With an account, the user card appears. For example, on the first render before the
        /// fetch completes, _account is null and Loading is true, so the skeleton shows.
        /// </summary>
        private void RenderGridContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(9);
            builder.AddComponentParameter(10, "xs", 12);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudBreadcrumbs>(12);
                item.AddComponentParameter(13, "Items", _breadcrumbs);
                item.CloseComponent();
            }));
            builder.CloseComponent();

            if (_account == null)
            {
                if (!Loading)
                {
                    builder.OpenComponent<MudItem>(14);
                    builder.AddComponentParameter(15, "xs", 12);
                    builder.AddAttribute(16, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudAlert>(17);
                        item.AddComponentParameter(18, "Severity", Severity.Error);
                        item.AddComponentParameter(19, "Variant", Variant.Outlined);
                        item.AddComponentParameter(20, "ContentAlignment", HorizontalAlignment.Center);
                        item.AddComponentParameter(21, "Elevation", 4);
                        item.AddAttribute(22, "ChildContent", (RenderFragment)(alert => alert.AddMarkupContent(23, "\n                    User not found!\n                ")));
                        item.CloseComponent();
                    }));
                    builder.CloseComponent();
                    // Stops here so the skeleton below is drawn only while loading.
                    return;
                }

                builder.OpenComponent<MudProgressLinear>(24);
                builder.AddComponentParameter(25, "Color", Color.Primary);
                builder.AddComponentParameter(26, "Indeterminate", true);
                builder.CloseComponent();
                builder.OpenComponent<MudItem>(27);
                builder.AddComponentParameter(28, "xs", 12);
                builder.AddAttribute(29, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudSkeleton>(30);
                    item.AddComponentParameter(31, "SkeletonType", SkeletonType.Rectangle);
                    item.AddComponentParameter(32, "Height", "600px");
                    item.AddComponentParameter(33, "Width", "100%");
                    item.AddComponentParameter(34, "Animation", Animation.Wave);
                    item.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudItem>(35);
            builder.AddComponentParameter(36, "xs", 12);
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudCard>(38);
                item.AddComponentParameter(39, "Elevation", 1);
                item.AddAttribute(40, "ChildContent", (RenderFragment)RenderUserCard);
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Card layout: a header, a content stack filled by RenderUserDetails, and the action row
        /// from RenderActions.
        /// </summary>
        private void RenderUserCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCardHeader>(41);
            builder.AddAttribute(42, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudText>(43);
                header.AddComponentParameter(44, "Typo", Typo.h5);
                header.AddAttribute(45, "ChildContent", (RenderFragment)(text => text.AddContent(46, "User information")));
                header.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudCardContent>(48);
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(50);
                content.AddComponentParameter(51, "Spacing", 1);
                content.AddComponentParameter(52, "Class", "mt-n1");
                content.AddAttribute(53, "ChildContent", (RenderFragment)RenderUserDetails);
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudCardActions>(171);
            builder.AddAttribute(172, "ChildContent", (RenderFragment)RenderActions);
            builder.CloseComponent();
        }

        /// <summary>
        /// Read-only facts come first: ID, EXBO ID, first login and the banned notice. The editable
        /// fields follow. Each field is disabled while Loading, so no input can be made while a
        /// fetch or update is running.
        /// </summary>
        private void RenderUserDetails(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(54);
            builder.AddComponentParameter(55, "Typo", Typo.body1);
            builder.AddComponentParameter(56, "Class", "ml-2 mb-1");
            builder.AddAttribute(57, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(58, "<b>ID: </b>\n                            ");
                text.OpenElement(59, "span");
                // The click-select class is set on the ID span so the value can be selected with
                // one click; the same holds for the EXBO ID below.
                text.AddAttribute(60, "class", "click-select");
                text.AddContent(61, _account.ID);
                text.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(63);
            builder.AddComponentParameter(64, "Typo", Typo.body1);
            builder.AddComponentParameter(65, "Class", "ml-2 mb-1");
            builder.AddAttribute(66, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(67, "<b>EXBO ID: </b>\n                            ");
                text.OpenElement(68, "span");
                text.AddAttribute(69, "class", "click-select");
                text.AddContent(70, _account.ExboID);
                text.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(72);
            builder.AddComponentParameter(73, "Typo", Typo.body1);
            builder.AddComponentParameter(74, "Class", "ml-2 mb-1");
            builder.AddAttribute(75, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(76, "<b>First Login: </b>\n                            ");
                text.OpenComponent<InlineTimestamp>(77);
                text.AddComponentParameter(78, "Timestamp", _account.FirstLoginTimestamp);
                text.AddComponentParameter(79, "DisableHighlight", true);
                text.AddComponentParameter(80, "DisablePadding", true);
                text.AddComponentParameter(81, "Format", TimestampFormat.ShortDate);
                text.AddComponentParameter(82, "EnableTooltip", true);
                text.AddComponentParameter(83, "TooltipFormat", TimestampFormat.FullDateTime);
                text.CloseComponent();
            }));
            builder.CloseComponent();

            // Shown only for banned accounts, matching the Unban button in RenderActions.
            if (_account.IsBanned)
            {
                builder.OpenComponent<MudText>(84);
                builder.AddComponentParameter(85, "Typo", Typo.body1);
                builder.AddComponentParameter(86, "Color", Color.Error);
                builder.AddComponentParameter(87, "Class", "ml-2 mb-1");
                builder.AddAttribute(88, "ChildContent", (RenderFragment)(text =>
                {
                    text.OpenComponent<MudIcon>(89);
                    text.AddComponentParameter(90, "Icon", AccountCancelIcon);
                    text.AddComponentParameter(91, "Size", Size.Small);
                    text.AddComponentParameter(92, "Class", "mr-2 mb-n1");
                    text.CloseComponent();
                    text.AddMarkupContent(93, "\n                                User is banned.\n                            ");
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudTextField<string>>(94);
            builder.AddComponentParameter(95, "Label", "Login Name");
            builder.AddComponentParameter(96, "Margin", Margin.Dense);
            builder.AddComponentParameter(97, "Variant", Variant.Filled);
            builder.AddComponentParameter(98, "Disabled", Loading);
            builder.AddComponentParameter(99, "DebounceInterval", 200d);
            builder.AddComponentParameter(100, "Class", "mt-1");
            // Length limit and validation both come from UserAccountUpdateValidator, the same
            // validator CanSave runs on the whole request.
            builder.AddComponentParameter(101, "MaxLength", UserAccountUpdateValidator.MaxLoginNameLength);
            builder.AddComponentParameter(102, "Validation", (object)new Func<string, string>(LoginNameValidation));
            builder.AddComponentParameter(103, "Value", _editRequest.ExboLoginName);
            // Writes straight into the edit copy. The Save button's state changes on the next
            // render because CanSave compares it to the baseline.
            builder.AddComponentParameter(104, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editRequest.ExboLoginName = value));
            builder.CloseComponent();

            builder.OpenComponent<MudTextField<string>>(106);
            builder.AddComponentParameter(107, "Label", "Display Name");
            builder.AddComponentParameter(108, "Margin", Margin.Dense);
            builder.AddComponentParameter(109, "Variant", Variant.Filled);
            builder.AddComponentParameter(110, "Disabled", Loading);
            builder.AddComponentParameter(111, "DebounceInterval", 200d);
            builder.AddComponentParameter(112, "MaxLength", UserAccountUpdateValidator.MaxDisplayNameLength);
            builder.AddComponentParameter(113, "Validation", (object)new Func<string, string>(DisplayNameValidation));
            builder.AddComponentParameter(114, "Value", _editRequest.ExboDisplayName);
            builder.AddComponentParameter(115, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editRequest.ExboDisplayName = value));
            builder.CloseComponent();

            builder.OpenComponent<MudSelect<string>>(117);
            // The select shows the edit copy's role set. Changes go through OnRolesChanged instead
            // of being assigned directly.
            builder.AddComponentParameter(118, "SelectedValues", (IEnumerable<string>)_editRequest.Roles);
            builder.AddComponentParameter(119, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<string>>(this, OnRolesChanged));
            builder.AddComponentParameter(120, "MultiSelection", true);
            builder.AddComponentParameter(121, "SelectAll", false);
            builder.AddComponentParameter(122, "Label", "Roles");
            builder.AddComponentParameter(123, "Placeholder", "-");
            builder.AddComponentParameter(124, "Disabled", Loading);
            builder.AddComponentParameter(125, "Variant", Variant.Filled);
            builder.AddComponentParameter(126, "Margin", Margin.Dense);
            builder.AddComponentParameter(127, "Dense", true);
            builder.AddAttribute(128, "ChildContent", (RenderFragment)RenderRoleOptions);
            builder.CloseComponent();

            // The character list is left out when the list is null or empty.
            if (_account.KnownCharacters?.Any() == true)
                RenderKnownCharacters(builder);
        }

        /// <summary>
        /// "Master Admin" is always listed but disabled, so it can be seen yet never picked here.
        /// "Admin" can be picked only when _canAssignAdmins is true. Every other role in
        /// UserRoles.All follows, with those two names removed so neither is listed twice.
        /// </summary>
        private void RenderRoleOptions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelectItem<string>>(129);
            builder.AddComponentParameter(130, "Value", "Master Admin");
            builder.AddComponentParameter(131, "Disabled", true);
            builder.AddAttribute(132, "ChildContent", (RenderFragment)(option => option.AddContent(133, "Master Admin")));
            builder.CloseComponent();

            builder.OpenComponent<MudSelectItem<string>>(135);
            builder.AddComponentParameter(136, "Value", "Admin");
            builder.AddComponentParameter(137, "Disabled", !_canAssignAdmins);
            builder.AddAttribute(138, "ChildContent", (RenderFragment)(option => option.AddContent(139, "Admin")));
            builder.CloseComponent();

            // Each pass captures its own role, so each option's content lambda renders its own
            // name.
            foreach (string role in UserRoles.All.Except(new[] { "Master Admin", "Admin" }))
            {
                builder.OpenComponent<MudSelectItem<string>>(140);
                builder.AddComponentParameter(141, "Value", role);
                builder.AddAttribute(142, "ChildContent", (RenderFragment)(option => option.AddContent(143, role)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Characters are sorted by region and then by name. Each row shows a region chip and the
        /// name truncated to fit. Clicking a row goes to that character's page through
        /// OnCharacterClick.
        /// </summary>
        private void RenderKnownCharacters(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudList<string>>(144);
            builder.AddComponentParameter(146, "Dense", true);
            builder.AddComponentParameter(147, "Class", "user-menu-list flex-grow-1");
            builder.AddAttribute(148, "ChildContent", (RenderFragment)(list =>
            {
                list.OpenComponent<MudListSubheader>(149);
                list.AddAttribute(150, "ChildContent", (RenderFragment)(header => header.AddContent(151, "Known Characters")));
                list.CloseComponent();

                foreach (ICharacterReference character in _account.KnownCharacters.OrderBy(c => c.Region).ThenBy(c => c.Name))
                {
                    list.OpenComponent<MudListItem<string>>(152);
                    list.AddComponentParameter(153, "OnClickPreventDefault", true);
                    list.AddComponentParameter(154, "Dense", (bool?)true);
                    // The lambda captures the loop's character, so each row opens its own
                    // character.
                    list.AddComponentParameter(155, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCharacterClick(character)));
                    list.AddAttribute(156, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudStack>(157);
                        item.AddComponentParameter(158, "Row", true);
                        item.AddComponentParameter(159, "Justify", (Justify?)Justify.FlexStart);
                        item.AddComponentParameter(160, "Spacing", 1);
                        item.AddComponentParameter(161, "Class", "flex-nowrap align-center align-content-center user-character-item");
                        item.AddAttribute(162, "ChildContent", (RenderFragment)(row =>
                        {
                            row.OpenComponent<StalcraftRegionChip>(163);
                            row.AddComponentParameter(164, "Region", character.Region);
                            row.CloseComponent();
                            row.OpenComponent<MudText>(166);
                            row.AddComponentParameter(167, "Class", "user-character-name text-truncate");
                            row.AddAttribute(168, "ChildContent", (RenderFragment)(name => name.AddContent(169, character.Name)));
                            row.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    list.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Save is always shown. Only one of Unban and Ban follows, based on the account's current
        /// ban state. Both are disabled while loading or when CanBanOrUnban is false.
        /// </summary>
        private void RenderActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(173);
            builder.AddComponentParameter(174, "Variant", Variant.Filled);
            // CanSave runs on every render, so the button enables as soon as a valid change is
            // made and disables again when the edit is reverted.
            builder.AddComponentParameter(175, "Disabled", Loading || !CanSave());
            builder.AddComponentParameter(176, "Color", Color.Success);
            builder.AddComponentParameter(177, "StartIcon", Icons.Material.Filled.Save);
            builder.AddComponentParameter(178, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveEditAsync));
            builder.AddComponentParameter(179, "Class", "ml-3");
            builder.AddAttribute(180, "ChildContent", (RenderFragment)(button => button.AddContent(181, "Save")));
            builder.CloseComponent();

            if (_account.IsBanned)
            {
                builder.OpenComponent<MudButton>(182);
                builder.AddComponentParameter(183, "Variant", Variant.Outlined);
                builder.AddComponentParameter(184, "Disabled", Loading || !CanBanOrUnban);
                builder.AddComponentParameter(185, "Color", Color.Error);
                builder.AddComponentParameter(186, "StartIcon", AccountCancelIcon);
                builder.AddComponentParameter(187, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UnbanAsync));
                builder.AddComponentParameter(188, "Class", "ml-3");
                builder.AddAttribute(189, "ChildContent", (RenderFragment)(button => button.AddContent(190, "Unban")));
                builder.CloseComponent();
                // Returns so that a banned account never gets a Ban button as well.
                return;
            }

            builder.OpenComponent<MudButton>(191);
            builder.AddComponentParameter(192, "Variant", Variant.Outlined);
            builder.AddComponentParameter(193, "Disabled", Loading || !CanBanOrUnban);
            builder.AddComponentParameter(194, "Color", Color.Error);
            builder.AddComponentParameter(195, "StartIcon", AccountCancelIcon);
            builder.AddComponentParameter(196, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BanAsync));
            builder.AddComponentParameter(197, "Class", "ml-3");
            builder.AddAttribute(198, "ChildContent", (RenderFragment)(button => button.AddContent(199, "Ban")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Loading is switched on for the whole fetch. Any exception is caught and held so that the
        /// breadcrumbs are still built, the base runs and Loading is cleared before the error is
        /// raised again. ExceptionDispatchInfo rethrows it with its first stack trace.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            ToggleLoading(true);

            Exception error = null;
            try
            {
                // An ID that fails to parse skips the lookup entirely. No server call is made for
                // a malformed route value.
                if (Base64Guid.TryParse(RequestedID, out Base64Guid userID))
                {
                    var account = await Provider.GetAsync(userID);
                    await SetUserAccountAsync(account);
                }

                // Checked whether or not an account was found, because the flag concerns the
                // signed-in admin, not the viewed user.
                TypedAuthorizationResult authResult = await AuthService.AuthorizeAsync<CanAssignAdminRolesPolicy>();
                _canAssignAdmins = authResult.Succeeded;
            }
            catch (Exception ex) { error = ex; }
            
            // Built after the fetch because the last crumb depends on whether _account is set.
            BuildBreadCrumbs();
            await base.OnParametersSetAsync();
            
            ToggleLoading(false);
            // Rethrown only after Loading is off, so the page is not left stuck in its loading
            // state.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Sets the shown account and builds two separate requests from it: the baseline and the
        /// edit copy. With a null account both copies are null. The ban permission is then checked
        /// against this account. Every fetch and every save's reply passes through here.
        /// </summary>
        private async Task SetUserAccountAsync(UserAccountInfo? account)
        {
            _account = account;
            _originalState = account != null ? new UserAccountUpdateRequest(account) : null;
            _editRequest = account != null ? new UserAccountUpdateRequest(account) : null;
            if (_account != null)
            {
                // The policy is given the viewed account as its resource, so the answer depends on
                // who is being banned.
                var result = await AuthService.AuthorizeAsync<CanBanUserPolicy, IUser>(_account);
                _canBanUnban = result.Succeeded;
            }
        }

        /// <summary>
        /// Builds the character's URL with LinkBuilder and navigates to it.
        /// </summary>
        private void OnCharacterClick(ICharacterReference character)
        {
            string url = LinkBuilder.GetCharacterLink(character);
            NavigateTo(url);
        }

        /// <summary>
        /// Three fixed crumbs, Home, Admin and Users, are followed by one last crumb for this page.
        /// The capacity of 4 matches that count.
        /// </summary>
        private void BuildBreadCrumbs()
        {
            _breadcrumbs = new List<BreadcrumbItem>(4)
            {
                new BreadcrumbItem("Home", "/", false, Icons.Material.Filled.Home),
                new BreadcrumbItem("Admin", "/admin", false, ShieldKeyIcon),
                new BreadcrumbItem("Users", "/admin/users", false, AccountSupervisorIcon),
            };
            if (_account != null)
            {
                // With a known account, the last crumb links to the account's canonical admin URL
                // from LinkBuilder.
                _breadcrumbs.Add(new BreadcrumbItem(Title, LinkBuilder.Admin.GetUserLink(_account), true, AccountCircleIcon));
            }
            else
            {
                // Without an account, the raw route value is trimmed and used instead. A null
                // value gives "/admin/users/".
                string requestedId = RequestedID?.Trim() ?? string.Empty;
                _breadcrumbs.Add(new BreadcrumbItem(Title, $"/admin/users/{requestedId}", true, NoAccountsIcon));
            }
        }

        /// <summary>
        /// Checks run in order: an unchanged request, a request that fails the validator, and a
        /// change to the "Admin" role by someone who may not assign it all return false. Any
        /// request that passes all three can be saved.
        /// </summary>
        private bool CanSave()
        {
            if (!HasChanges())
                return false;
            if (!UserAccountUpdateValidator.IsValid(_editRequest))
                return false;
            // Repeats in logic the rule that the disabled "Admin" option already enforces in the
            // UI.
            if (!_canAssignAdmins && _editRequest.HasRoleChanged("Admin", _account))
                return false;
            return true;
        }

        private bool HasChanges()
        {
            // Relies on the request type's Equals to compare field values. A reference comparison
            // would always report changes, since the two copies are separate instances.
            return !_editRequest.Equals(_originalState);
        }

        /// <summary>
        /// Does nothing when there is nothing to change. The edit copy is sanitised in place before
        /// it is sent. The reply then goes through SetUserAccountAsync, so afterwards HasChanges is
        /// false and the form shows the stored values.
        /// </summary>
        private async Task SaveEditAsync()
        {
            if (!HasChanges())
                return;
            _editRequest.Sanitize();
            var account = await Provider.UpdateUserAccountAsync(_account.ID, _editRequest);
            await SetUserAccountAsync(account);
            // The "user-saved" key and Allow let repeated saves each show a notice. The notice
            // closes on its own after 5000 ms or on navigation.
            Notifications.Add("User saved!", Severity.Success, options =>
            {
                options.CloseAfterNavigation = true;
                options.ShowCloseIcon = true;
                options.DuplicatesBehavior = SnackbarDuplicatesBehavior.Allow;
                options.RequireInteraction = false;
                options.VisibleStateDuration = 5000;
                options.SnackbarVariant = Variant.Filled;
            }, "user-saved");
        }

        /// <summary>
        /// Asks for confirmation first. Only a dialog that was not cancelled and returned exactly
        /// true goes on. The save is then built from the stored account with only IsBanned changed,
        /// so unsaved edits to names or roles are dropped rather than sent with the ban.
        /// </summary>
        private async Task BanAsync()
        {
            // Stops early for accounts already banned or when banning is not allowed. This repeats
            // the button's disabled state.
            if (_account.IsBanned || !CanBanOrUnban)
                return;

            DialogOptions options = new DialogOptions() { CloseButton = false, CloseOnEscapeKey = true };
            IDialogReference dialog = await Dialogs.ShowAsync<BanUserDialog>("Ban user?", BanUserDialog.BuildParameters(_account.ExboLoginName, _account.ExboDisplayName), options);
            var result = await dialog.Result;
            if (!result.Canceled && result.Data is true)
            {
                _editRequest = new UserAccountUpdateRequest(_account) { IsBanned = true };
                await SaveEditAsync();
            }
        }

        /// <summary>
        /// No confirmation step. As in BanAsync, the request comes from the stored account with
        /// only IsBanned changed, and pending form edits are dropped.
        /// </summary>
        private Task UnbanAsync()
        {
            if (!_account.IsBanned || !CanBanOrUnban)
                return Task.CompletedTask;
            _editRequest = new UserAccountUpdateRequest(_account) { IsBanned = false };
            return SaveEditAsync();
        }

        /// <summary>
        /// Skips the assignment when the new selection is the Same as the current set, so an
        /// unchanged pick leaves the existing set in place. Otherwise the edit copy gets a new
        /// HashSet of the selection, which also drops duplicates. A null selection sets Roles to
        /// null.
        /// </summary>
        private void OnRolesChanged(IEnumerable<string> roles)
        {
            if (_editRequest.Roles.Same(roles, true))
                return;
            _editRequest.Roles = roles?.ToHashSet();
        }

        private async Task OnBeforeInternalNavigation(LocationChangingContext context)
        {
            if (!HasChanges())
                return;
            if (await Dialogs.ShowMessageBox(@"Unsaved changes", "You have some unsaved changes - do you wish to leave the page anyway?",
                yesText: "Abandon changes", noText: "Return to editing") != true)
                context.PreventNavigation();
        }

        /// <summary>
        /// Returns an error message for MudBlazor's field validation, or null when
        /// UserAccountUpdateValidator accepts the login name.
        /// </summary>
        private string LoginNameValidation(string value)
        {
            if (!UserAccountUpdateValidator.IsLoginNameValid(value))
                return "Invalid login name.";
            return null;
        }

        /// <summary>
        /// Returns an error message when UserAccountUpdateValidator rejects the display name,
        /// otherwise null so that the field shows no error.
        /// </summary>
        private string DisplayNameValidation(string value)
        {
            if (!UserAccountUpdateValidator.IsDisplayNameValid(value))
                return "Invalid display name.";
            return null;
        }
    }
}
