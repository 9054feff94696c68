/*
 * Navigation link built on MudBlazor's MudNavLink. It decides its active state with a regular
 * expression or a plain URL comparison, and it fills a "{region}" tag in its href from the user's
 * preferred region. OnInitializedAsync loads the preferred region and, during client rendering,
 * subscribes to location and region-preference events. OnParametersSet then builds the regex, the
 * absolute href, the active flag and the CSS class, in that order. The two event handlers update
 * these shared fields and re-render only when something actually changed, and Dispose removes the
 * subscriptions. BuildRenderTree reproduces MudNavLink's markup but uses the computed class and
 * the absolute href.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MudBlazor;
using MudBlazor.Utilities;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Components.Menu
{
    public class PatternNavLink : MudBlazor.MudNavLink, IDisposable
    {
        /// <summary>
        /// When set, this replaces Href as the source of the match regex. It may contain the
        /// {region} tag, which in the StalcraftClan flavor matches any of the four region codes.
        /// </summary>
        [Parameter]
        public string MatchPattern { get; init; }
        /// <summary>
        /// None compares URLs as strings and builds no regex. StalcraftClan substitutes {region} in
        /// both the regex and the rendered href. Any other flavor builds a regex without
        /// substitution and leaves the href untouched.
        /// </summary>
        [Parameter]
        public NavLinkPatternFlavor MatchPatternFlavor { get; init; } = NavLinkPatternFlavor.StalcraftClan;
        /// <summary>
        /// When true, everything from the first '?' of the current URI is dropped before matching.
        /// With flavor None this must stay true, or the link is never active.
        /// </summary>
        [Parameter]
        public bool IgnoreQueryString { get; init; } = true;

        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferences { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Anchored match expression. It is null when neither MatchPattern nor Href is set, or when
        /// the flavor is None; ShouldMatch treats null as inactive.
        /// </summary>
        private Regex _regex;
        private string _linkClass;
        /// <summary>
        /// Href after region substitution, in absolute form, or null when Href is null. It is used
        /// both for the rendered href attribute and for None-flavor comparisons.
        /// </summary>
        private string _hrefAbsolute;
        /// <summary>
        /// Last computed active state. OnLocationChanged compares against it so that a re-render
        /// happens only when the state flips.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Region written into {region}. It is loaded in OnInitializedAsync and replaced by
        /// OnRegionPreferencesChanged.
        /// </summary>
        private StalcraftRegion _preferredRegion;

        protected override async Task OnInitializedAsync()
        {
            // skip if not client-side rendered
            if (RenderLocation.IsClient)
            {
                // Handlers are attached only for client rendering. Dispose skips removing them
                // when rendering on the server.
                this.NavigationManager.LocationChanged += OnLocationChanged;
                this.RegionPreferences.PreferencesChanged += OnRegionPreferencesChanged;
            }

            // get initial preferred region
            StalcraftRegion preferredRegion = await this.RegionPreferences.GetPreferredSingleRegionAsync();
            // Blazor calls OnParametersSet after this task completes, so the first UpdateHref
            // already substitutes the loaded region.
            _preferredRegion = preferredRegion;
            
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Mirrors MudNavLink's markup so that the class and absolute href computed here replace
        /// the base ones. Sequence numbers are fixed literals because Blazor's diffing pairs frames
        /// by them, so each must stay constant for its frame.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddMultipleAttributes(1, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Object>>>((global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Object>>)(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)base.UserAttributes));
            __builder.AddAttribute(2, "class", base.Classname);
            __builder.AddAttribute(3, "disabled", base.Disabled);
            __builder.AddAttribute(4, "style", base.Style);
            // Without an OnClick delegate the link is a real NavLink that navigates. With one, a
            // plain div takes the click, and no navigation element is rendered.
            if (!base.OnClick.HasDelegate)
            {
                // NavLink also receives Match and ActiveClass, so it applies its own active class
                // on top of _linkClass.
                __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(5);
                __builder.AddComponentParameter(6, "onclick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(base.HandleNavigation)));
                __builder.AddComponentParameter(7, "class", (object)this._linkClass);
                // These attributes carry the rewritten absolute href; see GetAttributes.
                __builder.AddMultipleAttributes(8, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Object>>>((global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.String, global::System.Object>>)this.GetAttributes()));
                __builder.AddComponentParameter(9, "Match", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(base.Match));
                __builder.AddComponentParameter(10, "ActiveClass", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(base.ActiveClass));
                __builder.AddAttribute(11, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
                {
                    if (!string.IsNullOrEmpty(base.Icon))
                    {
                        __builder2.OpenComponent<global::MudBlazor.MudIcon>(12);
                        __builder2.AddComponentParameter(13, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(base.Icon));
                        __builder2.AddComponentParameter(14, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(base.IconColor));
                        __builder2.AddComponentParameter(15, "Class", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(base.IconClassname));
                        __builder2.CloseComponent();
                    }
                    __builder2.OpenElement(16, "div");
                    __builder2.AddAttribute(17, "class", "mud-nav-link-text");
                    __builder2.AddContent(18, base.ChildContent);
                    __builder2.CloseElement();
                }
                ));
                __builder.CloseComponent();
            }
            else
            {
                __builder.OpenElement(19, "div");
                __builder.AddAttribute<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(20, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs, global::System.Threading.Tasks.Task>(base.OnClickHandler)));
                __builder.AddAttribute(21, "class", this._linkClass);
                __builder.AddAttribute(22, "ActiveClass", base.ActiveClass);
                if (!string.IsNullOrEmpty(base.Icon))
                {
                    __builder.OpenComponent<global::MudBlazor.MudIcon>(23);
                    __builder.AddComponentParameter(24, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(base.Icon));
                    __builder.AddComponentParameter(25, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(base.IconColor));
                    __builder.AddComponentParameter(26, "Class", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(base.IconClassname));
                    __builder.CloseComponent();
                }
                __builder.OpenElement(27, "div");
                __builder.AddAttribute(28, "Class", "mud-nav-link-text");
                __builder.AddContent(29, base.ChildContent);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }

        /// <summary>
        /// Order matters. The regex and _hrefAbsolute must exist before ShouldMatch reads them, and
        /// UpdateLinkCssClass needs the fresh _isActive. When MatchPattern is unset, Href itself
        /// becomes the pattern source.
        /// </summary>
        protected override void OnParametersSet()
        {
            this._regex = BuildMatchPattern(MatchPattern ?? Href);
            this.UpdateHref(base.Href);
            this._isActive = this.ShouldMatch(this.NavigationManager.Uri);
            this.UpdateLinkCssClass();
            base.OnParametersSet();
        }

        /// <summary>
        /// Rewrites an existing href entry to the substituted absolute form; if the base attributes
        /// hold no href, none is added. The dictionary from the base is changed in place and then
        /// returned.
        /// </summary>
        private Dictionary<string, object> GetAttributes()
        {
            Dictionary<string, object> attributes = base.Attributes;
            if (attributes.ContainsKey("href"))
            {
                // make sure href is absolute
                attributes["href"] = this._hrefAbsolute;
            }
            return attributes;
        }

        /// <summary>
        /// Returns href unchanged when it is null or when the flavor is not StalcraftClan.
        /// Otherwise every "{region}" becomes the preferred region's ToStringFast text.
        /// </summary>
        private string SubstituteDefaultParameters(string href)
        {
            if (href == null)
                return href;
            if (this.MatchPatternFlavor != NavLinkPatternFlavor.StalcraftClan)
                return href;

            // prepare a href
            StringBuilder builder = new StringBuilder(href);

            // subsitute region
            builder.Replace("{region}", _preferredRegion.ToStringFast());

            return builder.ToString();
        }

        private Regex BuildMatchPattern(string href)
        {
            if (href == null)
                return null;
            if (this.MatchPatternFlavor == NavLinkPatternFlavor.None)
                return null;

            // prepare a href
            StringBuilder sb = new StringBuilder(this.NavigationManager.ToAbsoluteUri(href).ToString());

            // strip trailing slash
            if (href.EndsWith('/'))
                sb.Remove(sb.Length - 1, 1);

            // insert ^
            sb.Insert(0, '^');

            // substituge substitution tags
            if (this.MatchPatternFlavor == NavLinkPatternFlavor.StalcraftClan)
                sb = sb.Replace("{region}", "(?:EU|NA|SEA|RU)");

            // allow optional trailing slash
            sb.Append(@"\/?");

            // insert $ if needed
            if (this.Match != NavLinkMatch.Prefix)
                sb.Append('$');

            // create the regex
            return new Regex(sb.ToString(), RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Decides whether the given URI makes the link active. Flavor None only works with
        /// IgnoreQueryString on and a non-prefix Match, and it compares against _hrefAbsolute.
        /// Every other flavor tests _regex.
        /// </summary>
        private bool ShouldMatch(string currentUriAbsolute)
        {
            // do not match if pattern is None and either:
            // 1. query strings are not ignored
            // 2. requested match mode is prefix
            if (this.MatchPatternFlavor == NavLinkPatternFlavor.None)
            {
                if (!this.IgnoreQueryString || this.Match == NavLinkMatch.Prefix)
                    return false;
            }

            // strin off query
            if (currentUriAbsolute != null && this.IgnoreQueryString)
            {
                int questionMarkIndex = currentUriAbsolute.IndexOf('?');
                if (questionMarkIndex != -1)
                    currentUriAbsolute = currentUriAbsolute.Substring(0, questionMarkIndex);
            }

            if (this.MatchPatternFlavor == NavLinkPatternFlavor.None)
            {
                // href match: if the strings are exact match, or href end with / and current url starts with href
                if (string.Equals(currentUriAbsolute, this._hrefAbsolute, StringComparison.OrdinalIgnoreCase))
                    return true;
                if (_hrefAbsolute[_hrefAbsolute.Length - 1] == '/' && _hrefAbsolute.StartsWith(currentUriAbsolute, StringComparison.OrdinalIgnoreCase))
                    return true;
                return false;
            }
            else
            {
                // pattern match
                return this._regex?.IsMatch(currentUriAbsolute) ?? false;
            }
        }

        /// <summary>
        /// Runs on every navigation during client rendering. It re-renders only when the active
        /// state flips, so most navigations cause no render.
        /// </summary>
        private void OnLocationChanged(object sender, LocationChangedEventArgs args)
        {
            bool shouldMatch = this.ShouldMatch(args.Location);
            if (shouldMatch != this._isActive)
            {
                this._isActive = shouldMatch;
                this.UpdateLinkCssClass();
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Only the href needs rebuilding, because the regex already accepts every region code and
        /// the active state stays valid. Comparing SingleRegion first skips the render when the
        /// preference change did not touch the region.
        /// </summary>
        private void OnRegionPreferencesChanged(object sender, RegionPreferences e)
        {
            // no need to refresh components if region didn't change
            if (_preferredRegion == e.SingleRegion)
                return;

            // update href for new region
            _preferredRegion = e.SingleRegion;
            this.UpdateHref(base.Href);

            // refresh the component
            this.StateHasChanged();
        }

        private void UpdateLinkCssClass()
        {
            // Example: a LinkClassname of "mud-nav-link" while active with no ActiveClass gives
            // "mud-nav-link active"; while inactive it gives just "mud-nav-link".
            this._linkClass = new CssBuilder(base.LinkClassname).AddClass(base.ActiveClass ?? "active", this._isActive).Build();
        }

        /// <summary>
        /// Reads the component's current Href, substitutes the region, and stores the absolute form
        /// used by rendering and matching.
        /// </summary>
        private void UpdateHref(string href)
        {
            // href: substitute tags based on settings
            href = this.SubstituteDefaultParameters(base.Href);

            // make absolute if needed
            this._hrefAbsolute = href == null ? null : this.NavigationManager.ToAbsoluteUri(href).ToString();
        }

        /// <summary>
        /// Removes both handlers unless rendering on the server, where they were never attached.
        /// Each removal sits in its own try block with a catch-all, so a failure in the first
        /// neither stops the second nor escapes Dispose.
        /// </summary>
        public void Dispose()
        {
            if (this.RenderLocation.IsServer)
                return;

            try
            {
                this.NavigationManager.LocationChanged -= this.OnLocationChanged;
            }
            catch { }

            try
            {
                this.RegionPreferences.PreferencesChanged -= this.OnRegionPreferencesChanged;
            }
            catch { }
        }

        public PatternNavLink() : base() { }
    }
}
