/*
 * Renders a cookie consent popup with hand-written RenderTreeBuilder calls into MudBlazor
 * components, in two views: a summary with Accept All and Settings buttons, and a settings view
 * with a switch per cookie category. It stays hidden until the first client-side render loads
 * stored preferences from the consent provider and opens itself if they report RequiresUpdate, or
 * until the provider later raises PopupRequested. The two category booleans are a local working
 * copy. Save or Accept All writes them back through UpdatePreferencesAsync, marking required
 * consent true on every save, and then closes the popup. Provider event handlers are attached
 * after the first client render and detached in Dispose.
 */
using System;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.UI.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Services;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    /// <summary>Cookie consent POPUP</summary>
    public class CookieConsentPopup : ComponentBase, IDisposable
    {
        /// <summary>
        /// SVG path markup, passed as the MudIcon Icon value in the headings of both views.
        /// </summary>
        private const string CookieIcon = "<path d=\"M5 22C3.68 22 3.15 19.64 3.04 18.7A5.56 5.56 0 0 1 3.36 16A2.5 2.5 0 0 1 5.23 14.38C6.4 14.18 7.23 14.88 8.29 15.12A1.21 1.21 0 0 0 9.85 13.75C9.41 12.03 6.28 12 5 12C5 10.14 7.04 9.9 8.5 10.04A10.8 10.8 0 0 1 11.04 10.6C11.54 10.77 12.12 11.2 12.67 11.16C13.5 11.09 13.67 10.23 13.31 9.6C12.44 8.12 9.97 8 8.5 8C8.5 6 10.23 5.62 11.89 5.92A11.58 11.58 0 0 1 14.38 6.71C14.89 6.93 15.5 7.35 16.06 7.16C17.5 6.72 16 5.18 15.36 4.81A6.6 6.6 0 0 0 13.94 4.23C13.4 4.07 12.74 4.13 13.23 3.5A5.13 5.13 0 0 1 15.96 2.26C17.85 1.82 20.46 1.74 20.92 4.12A5.3 5.3 0 0 1 20.07 7.7A38.96 38.96 0 0 1 13.22 16.33A36.6 36.6 0 0 1 8.62 20.32C7.62 21.04 6.3 22 5 22Z\"/>";
        /// <summary>
        /// Href of the link in the summary view; the fragment points at the privacy section of that
        /// page.
        /// </summary>
        private const string PrivacyPolicyHref = "/terms-and-privacy#privacy";

        /// <summary>Cookie consent provider/state</summary>
        [Inject]
        private ICookieConsentProvider CookieConsentProvider { get; set; }
        /// <summary>User context</summary>
        [Inject]
        private IUserContext UserContext { get; set; }
        /// <summary>
        /// Used to restrict loading and event subscription to the client, and to skip unsubscribing
        /// on the server, where nothing was subscribed.
        /// </summary>
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Working copy of the preference consent, shown by its switch. It is filled from the
        /// provider by LoadCookieSettings and persisted only by OnSaveAsync.
        /// </summary>
        private bool _preferenceCookies;
        private bool _analyticsCookies;
        /// <summary>
        /// Gates the whole render: while false, nothing is emitted.
        /// </summary>
        private bool _show;
        /// <summary>
        /// Chooses the settings view over the summary view; it has effect only while _show is true.
        /// </summary>
        private bool _showPreferences;

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // _show starts false and is set true only through LoadCookieSettings or the Settings
            // button, so a server render emits nothing.
            if (!_show)
                return;

            // The summary view uses sequences 0–2 and the settings view 10–12, so the diff treats
            // the two views as distinct frames when switching.
            if (!_showPreferences)
            {
                #region MASTER
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "cookie-popup text-align-center");
                // AddStack opens a region, so sequence numbers inside each child lambda restart at
                // 0.
                AddStack(__builder, 2, false, Justify.Center, null, null, null, stack =>
                {
                    AddText(stack, 0, Typo.h4, null, text =>
                    {
                        text.AddContent(0, "Cookies! ");
                        AddCookieIcon(text, 1);
                    });
                    AddText(stack, 1, Typo.body1, null, text => text.AddContent(0, "We use cookies to store your preferences."));
                    AddText(stack, 2, Typo.body2, "my-n2", text =>
                    {
                        text.AddContent(0, "Learn more on ");
                        text.OpenComponent<MudLink>(1);
                        text.AddAttribute(2, nameof(MudLink.Typo), Typo.inherit);
                        text.AddAttribute(3, nameof(MudLink.Href), PrivacyPolicyHref);
                        // A lambda has no natural type for an object-typed attribute value, so it
                        // is cast to RenderFragment explicitly.
                        text.AddAttribute(4, nameof(MudLink.ChildContent), (RenderFragment)(link => link.AddContent(0, "Terms and Privacy")));
                        text.CloseComponent();
                        text.AddContent(5, " page.");
                    });
                    AddText(stack, 3, Typo.caption, null, text => text.AddContent(0, "I hate these popups too, but law requires this... :("));

                    AddStack(stack, 4, true, Justify.SpaceAround, AlignItems.Stretch, null, "w-100 mt-4", buttons =>
                    {
                        // Creating the callback with this as receiver makes the component
                        // re-render after the handler completes.
                        AddButton(buttons, 0, Variant.Filled, Color.Success, EventCallback.Factory.Create<MouseEventArgs>(this, OnAcceptAllAsync), "Accept All!");
                        // Only switches to the settings view; nothing is saved.
                        AddButton(buttons, 1, Variant.Text, Color.Default, EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => SetPreferencesOpen(true)), "Settings");
                    });
                });
                __builder.CloseElement();
                #endregion
            }
            else
            {
                #region PREFS
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "cookie-popup-prefs");
                AddStack(__builder, 12, false, Justify.FlexStart, AlignItems.Start, null, null, stack =>
                {
                    AddText(stack, 0, Typo.h4, "text-align-center w-100", text =>
                    {
                        text.AddContent(0, "Cookie Settings ");
                        AddCookieIcon(text, 1);
                    });

                    AddStack(stack, 1, false, Justify.FlexStart, AlignItems.Start, 0, null, option =>
                    {
                        // The Required switch is fixed on, disabled and read-only, so it is
                        // display only; OnSaveAsync sets Required consent to true regardless.
                        option.OpenComponent<MudSwitch<bool>>(0);
                        option.AddAttribute(1, nameof(MudSwitch<bool>.Value), true);
                        option.AddAttribute(2, nameof(MudSwitch<bool>.Disabled), true);
                        option.AddAttribute(3, nameof(MudSwitch<bool>.Label), "Required Cookies");
                        option.AddAttribute(4, nameof(MudSwitch<bool>.ReadOnly), true);
                        option.AddAttribute(5, nameof(MudSwitch<bool>.Color), Color.Primary);
                        option.CloseComponent();
                        AddText(option, 6, Typo.caption, null, text => text.AddContent(0, "For logging in, security and other necessary functions."));
                    });
                    AddStack(stack, 2, false, Justify.FlexStart, AlignItems.Start, 0, null, option =>
                    {
                        // Manual two-way binding: Value reads the field and ValueChanged writes
                        // it. The component receiver triggers a re-render, so the switch shows the
                        // new value.
                        AddSwitch(option, 0, "Your Preferences", _preferenceCookies, EventCallback.Factory.Create<bool>(this, (bool value) => _preferenceCookies = value));
                        AddText(option, 1, Typo.caption, null, text =>
                        {
                            // AddMarkupContent emits the br and i tags as HTML rather than as
                            // escaped text.
                            text.AddMarkupContent(0, "For UI settings, like last/preferred region and others.<br>");
                            text.AddMarkupContent(1, "<i>Disabling will cause UI to reset to default on each visit.</i>");
                        });
                    });
                    AddStack(stack, 3, false, Justify.FlexStart, AlignItems.Start, 0, null, option =>
                    {
                        AddSwitch(option, 0, "Analytics", _analyticsCookies, EventCallback.Factory.Create<bool>(this, (bool value) => _analyticsCookies = value));
                        AddText(option, 1, Typo.caption, null, text =>
                        {
                            text.AddMarkupContent(0, "Cookies that let me understand how ScC is used.<br>");
                            text.AddMarkupContent(1, "<i>Don't worry, they're anonymous.</i>");
                        });
                    });

                    AddStack(stack, 4, true, Justify.SpaceAround, AlignItems.Stretch, null, "w-100 mt-4", buttons =>
                    {
                        AddButton(buttons, 0, Variant.Outlined, Color.Success, EventCallback.Factory.Create<MouseEventArgs>(this, OnSaveAsync), "Save");
                        // Returns to the summary view and leaves the switch values as edited. They
                        // are persisted only on Save, or overwritten when LoadCookieSettings runs
                        // again.
                        AddButton(buttons, 1, Variant.Text, Color.Default, EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => SetPreferencesOpen(false)), "Cancel");
                    });
                });
                __builder.CloseElement();
                #endregion
            }
        }

        /// <summary>
        /// Wraps a MudStack in a region. Null optional arguments and a false row flag are not
        /// added, so MudStack keeps its defaults for them. Attribute sequences stay fixed at 1–6
        /// even when some are skipped, because gaps are allowed as long as the numbers increase.
        /// </summary>
        private static void AddStack(RenderTreeBuilder builder, int sequence, bool row, Justify justify, AlignItems? alignItems, int? spacing, string cssClass, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudStack>(0);
            if (row)
                builder.AddAttribute(1, nameof(MudStack.Row), true);
            builder.AddAttribute(2, nameof(MudStack.Justify), (Justify?)justify);
            if (alignItems.HasValue)
                builder.AddAttribute(3, nameof(MudStack.AlignItems), alignItems);
            if (spacing.HasValue)
                builder.AddAttribute(4, nameof(MudStack.Spacing), spacing.Value);
            if (cssClass != null)
                builder.AddAttribute(5, nameof(MudStack.Class), cssClass);
            builder.AddAttribute(6, nameof(MudStack.ChildContent), content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a MudText in a region with the given typography. The CSS class is set only when
        /// not null.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string cssClass, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, nameof(MudText.Typo), typo);
            if (cssClass != null)
                builder.AddAttribute(2, nameof(MudText.Class), cssClass);
            builder.AddAttribute(3, nameof(MudText.ChildContent), content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds the cookie icon at a fixed 24px height, aligned to the bottom so it lines up with
        /// the heading text it follows.
        /// </summary>
        private static void AddCookieIcon(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudIcon>(0);
            builder.AddAttribute(1, nameof(MudIcon.Icon), CookieIcon);
            builder.AddAttribute(2, nameof(MudIcon.Style), "height: 24px; vertical-align: bottom;");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Every button is full width, so in a row stack with AlignItems.Stretch each one fills its
        /// share of the row. The label is wrapped in a fragment because ChildContent takes a
        /// RenderFragment.
        /// </summary>
        private static void AddButton(RenderTreeBuilder builder, int sequence, Variant variant, Color color, EventCallback<MouseEventArgs> onClick, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudButton>(0);
            builder.AddAttribute(1, nameof(MudButton.Variant), variant);
            builder.AddAttribute(2, nameof(MudButton.Color), color);
            builder.AddAttribute(3, nameof(MudButton.FullWidth), true);
            builder.AddAttribute(4, nameof(MudButton.OnClick), onClick);
            builder.AddAttribute(5, nameof(MudButton.ChildContent), (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// A bindable switch used for the optional categories. The caller supplies the current
        /// value and the change callback that writes it back.
        /// </summary>
        private static void AddSwitch(RenderTreeBuilder builder, int sequence, string label, bool value, EventCallback<bool> valueChanged)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudSwitch<bool>>(0);
            builder.AddAttribute(1, nameof(MudSwitch<bool>.Label), label);
            builder.AddAttribute(2, nameof(MudSwitch<bool>.Color), Color.Primary);
            builder.AddAttribute(3, nameof(MudSwitch<bool>.Value), value);
            builder.AddAttribute(4, nameof(MudSwitch<bool>.ValueChanged), valueChanged);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <inheritdoc/>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // OnAfterRenderAsync does not run during server prerendering. The firstRender check
            // makes the load and the subscriptions happen once per instance.
            if (firstRender && RenderLocation.IsClient)
            {
                CookieConsentPreferences preferences = await CookieConsentProvider.GetPreferencesAsync();
                // forceOpen is false, so the popup opens here only when the stored preferences
                // report RequiresUpdate.
                LoadCookieSettings(preferences, false);

                // These handlers are attached only on this client path, which matches the
                // client-only removal in Dispose.
                CookieConsentProvider.PopupRequested += OnPopupRequested;
                CookieConsentProvider.PreferencesChanged += OnCookieSettingsUpdated;
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// SetPopupOpen and SetPreferencesOpen keep the settings view from showing while the popup
        /// is hidden. Closing the popup also closes the settings view, and opening the settings
        /// view also opens the popup. The mutual calls end after one step, because neither recurses
        /// with the value that would call back.
        /// </summary>
        private void SetPopupOpen(bool value)
        {
            _show = value;
            if (!value)
                SetPreferencesOpen(false);
        }
        private void SetPreferencesOpen(bool value)
        {
            _showPreferences = value;
            if (value)
                SetPopupOpen(true);
        }

        /// <summary>
        /// Sets both categories on, then reuses the save path, so Accept All and Save write
        /// preferences the same way.
        /// </summary>
        private Task OnAcceptAllAsync()
        {
            _preferenceCookies = true;
            _analyticsCookies = true;
            return OnSaveAsync();
        }

        private async Task OnSaveAsync()
        {
            // The lambda changes the preferences object the provider passes in: the version is
            // updated, then each consent is set from the current fields.
            await CookieConsentProvider.UpdatePreferencesAsync((prefs) =>
            {
                prefs.UpdateVersion();
                prefs.SetConsent(CookieConsentPreferences.ConsentType.Required, true);
                prefs.SetConsent(CookieConsentPreferences.ConsentType.Preferences, _preferenceCookies);
                prefs.SetConsent(CookieConsentPreferences.ConsentType.Analytics, _analyticsCookies);
            });
            // Runs only after the await completes, so if UpdatePreferencesAsync throws, the popup
            // stays open.
            SetPopupOpen(false);
        }

        /// <summary>
        /// A change from elsewhere refreshes the switches and opens the popup only if the new
        /// preferences report RequiresUpdate.
        /// </summary>
        private void OnCookieSettingsUpdated(object sender, CookieConsentPreferences prefs)
        {
            LoadCookieSettings(prefs, forceOpen: false);
        }

        /// <summary>
        /// Always opens the popup. Hiding resets the settings view, so a closed popup reopens in
        /// the summary view.
        /// </summary>
        private void OnPopupRequested(object sender, CookieConsentPreferences prefs)
        {
            LoadCookieSettings(prefs, forceOpen: true);
        }

        private void LoadCookieSettings(CookieConsentPreferences prefs, bool forceOpen = false)
        {
            _preferenceCookies = prefs.IsConsentGiven(CookieConsentPreferences.ConsentType.Preferences);
            _analyticsCookies = prefs.IsConsentGiven(CookieConsentPreferences.ConsentType.Analytics);
            // Example: forceOpen false with RequiresUpdate true still opens the popup, while false
            // and false only refreshes the fields without re-rendering.
            if (forceOpen || prefs.RequiresUpdate)
            {
                SetPopupOpen(true);
                // Needed because this runs from provider events and from OnAfterRenderAsync rather
                // than from a Blazor event callback, which would re-render on its own.
                StateHasChanged();
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Nothing was subscribed on the server path, so there is nothing to remove.
            if (RenderLocation.IsServer)
                return;

            // Each removal has its own try, so an exception from the first does not skip the
            // second; any exceptions are discarded.
            try
            {
                CookieConsentProvider.PopupRequested -= OnPopupRequested;
            }
            catch { }
            try
            {
                CookieConsentProvider.PreferencesChanged -= OnCookieSettingsUpdated;
            }
            catch { }
        }
    }
}
