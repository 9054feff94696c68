/*
 * Loads or removes the Google Analytics 4 tag in the browser, depending on the visitor's analytics
 * cookie consent. Rendering emits an inline script that defines two global functions. After the
 * first render the component reads the stored consent and calls one of those functions through JS
 * interop, and it makes the same choice again whenever the consent provider raises
 * PreferencesChanged. The measurement and script IDs are set only when rendering on the client,
 * and each interop path returns early on the server.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Options;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Google;

namespace QuareRix.StalcraftClan.UI.Components.Common.Meta
{
    public class GoogleAnalyticsScript : ComponentBase, IDisposable
    {
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject]
        private ICookieProvider CookieProvider { get; set; }
        [Inject]
        private ICookieConsentProvider CookieConsentProvider { get; set; }
        [Inject]
        private IOptions<GoogleAnalyticsOptions> Options { get; set; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        private string _measurementID;
        /// <summary>
        /// Random per-instance element ID, so the loader can tell whether its script tag is already
        /// in the page and the unloader can find it again.
        /// </summary>
        private string _scriptID;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Loading appends the gtag script once per ID, and when it loads it initializes
            // dataLayer and sends the js and config calls; unloading removes that element and
            // empties dataLayer.
            __builder.AddMarkupContent(0, "<script>\n    async function loadGoogleAnalytics4(measurementId, scriptId) {\n        if (!document.getElementById(scriptId)) {\n            const script = document.createElement('script');\n            script.id = scriptId;\n            script.async = true;\n            script.src = `https://www.googletagmanager.com/gtag/js?id=${measurementId}`;\n            document.head.appendChild(script);\n\n            script.onload = () => {\n                window.dataLayer = window.dataLayer || [];\n                function gtag() {\n                    dataLayer.push(arguments);\n                }\n                gtag('js', new Date());\n                gtag('config', measurementId);\n            };\n        }\n    }\n\n    async function unloadGoogleAnalytics4(measurementId, scriptId) {\n        const ga4Script = document.getElementById(scriptId);\n        if (ga4Script) {\n            ga4Script.parentNode.removeChild(ga4Script);\n        }\n\n        window.dataLayer = [];\n    }\n</script>");
        }

        protected override void OnInitialized()
        {
            // On the server no IDs are set and no consent subscription is made, which Dispose
            // mirrors by returning early there.
            if (RenderLocation.IsClient)
            {
                this._measurementID = Options.Value.MeasurementID;
                this._scriptID = Guid.NewGuid().ToString();
                this.CookieConsentProvider.PreferencesChanged += OnCookiePrefsChanged;
            }
            base.OnInitialized();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            // Runs once, because later consent changes arrive through OnCookiePrefsChanged.
            if (firstRender)
            {
                if (await HasConsentAsync())
                    await LoadGoogleAnalyticsAsync();
                else
                    await UnloadGoogleAnalyticsAsync();
            }
        }

        private ValueTask LoadGoogleAnalyticsAsync()
        {
            if (RenderLocation.IsServer)
                return ValueTask.CompletedTask;
            if (String.IsNullOrWhiteSpace(_measurementID))
                return ValueTask.CompletedTask;
            // The Enabled option gates loading only; unloading and cookie removal still run when
            // it is off.
            if (!Options.Value.Enabled)
                return ValueTask.CompletedTask;

            return JS.InvokeVoidAsync("loadGoogleAnalytics4", _measurementID, _scriptID);
        }

        private async ValueTask UnloadGoogleAnalyticsAsync()
        {
            if (RenderLocation.IsServer)
                return;
            if (String.IsNullOrWhiteSpace(_measurementID))
                return;

            await JS.InvokeVoidAsync("unloadGoogleAnalytics4", _measurementID, _scriptID);
            await this.CookieProvider.RemoveAsync("_ga");
            // Derives the property-specific cookie name from the measurement ID, e.g. G-ABC123
            // becomes _ga_ABC123.
            await this.CookieProvider.RemoveAsync(_measurementID.Replace("G-", "_ga_"));
        }

        private async Task<bool> HasConsentAsync()
        {
            CookieConsentPreferences prefs = await this.CookieConsentProvider.GetPreferencesAsync();
            return HasConsent(prefs);
        }

        /// <summary>
        /// Uses the preferences carried by the event instead of reading them from the provider
        /// again.
        /// </summary>
        private async void OnCookiePrefsChanged(object sender, CookieConsentPreferences prefs)
        {
            if (HasConsent(prefs))
                await LoadGoogleAnalyticsAsync();
            else
                await UnloadGoogleAnalyticsAsync();
        }

        private bool HasConsent(CookieConsentPreferences prefs) => prefs.IsConsentGiven(CookieConsentPreferences.ConsentType.Analytics);

        public void Dispose()
        {
            if (RenderLocation.IsServer)
                return;

            // Any exception thrown while unsubscribing is swallowed, so disposal itself does not
            // fail.
            try { this.CookieConsentProvider.PreferencesChanged -= OnCookiePrefsChanged; }
            catch { }
        }
    }
}
