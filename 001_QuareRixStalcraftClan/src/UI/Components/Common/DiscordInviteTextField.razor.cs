/*
 * Wraps a MudTextField for entering a Discord invite link, with a Discord icon adornment and a 250
 * ms debounce. Each value the inner field reports first updates the local Value and is then
 * forwarded through ValueChanged, so the component supports two-way binding. Validation goes
 * through GetWebsiteLinkErrors, which leaves empty input alone and flags only text that
 * LinkValidator rejects.
 */
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public class DiscordInviteTextField : ComponentBase
    {
        /// <summary>
        /// SVG path markup passed as the AdornmentIcon string. MudBlazor renders icon strings as
        /// SVG content, which is why this holds markup rather than a name.
        /// </summary>
        private const string DiscordIcon = "<path d=\"M19,6.75A9.2017,9.2017,0,0,0,14.625,5l-.2135.4274a8.4519,8.4519,0,0,1,4.151,2.1976A12.87,12.87,0,0,0,12,5.875a12.87,12.87,0,0,0-6.5625,1.75,8.6339,8.6339,0,0,1,4.151-2.1976L9.375,5A9.1429,9.1429,0,0,0,5,6.75S2.76,9.9989,2.375,16.375A8.2659,8.2659,0,0,0,8.0625,19l.7175-.9555A8.7654,8.7654,0,0,1,5,15.5a11.032,11.032,0,0,0,7,2.1875A11.032,11.032,0,0,0,19,15.5a8.7609,8.7609,0,0,1-3.78,2.5445L15.9375,19a8.2659,8.2659,0,0,0,5.6875-2.625C21.24,9.9989,19,6.75,19,6.75ZM9.1562,14.625a1.6511,1.6511,0,0,1-1.5312-1.75,1.6511,1.6511,0,0,1,1.5312-1.75,1.6511,1.6511,0,0,1,1.5313,1.75A1.6511,1.6511,0,0,1,9.1562,14.625Zm5.6876,0a1.6511,1.6511,0,0,1-1.5313-1.75,1.6511,1.6511,0,0,1,1.5313-1.75,1.6511,1.6511,0,0,1,1.5312,1.75A1.6511,1.6511,0,0,1,14.8438,14.625Z\"/>";

        [Parameter]
        public bool Clearable { get; init; } = false;
        [Parameter]
        public string Class { get; init; } = null;
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter]
        public string Label { get; init; } = "Discord Invite";
        [Parameter]
        public string Value { get; set; }
        [Parameter]
        public EventCallback<string> ValueChanged { get; init; }
        [Parameter]
        public Variant Variant { get; init; } = Variant.Outlined;
        [Parameter]
        public Adornment Adornment { get; init; } = Adornment.Start;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Label", Label);
            builder.AddComponentParameter(2, "Value", Value);
            // Routes changes through OnValueChanged instead of passing ValueChanged straight
            // through, so the local Value stays current even when the parent binds nothing.
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
            builder.AddComponentParameter(4, "Variant", Variant);
            // The interval is in milliseconds. The inner field reports a value only after 250 ms
            // without typing, so validation and ValueChanged do not fire on every keystroke.
            builder.AddComponentParameter(5, "DebounceInterval", 250d);
            builder.AddComponentParameter(6, "Clearable", Clearable);
            builder.AddComponentParameter(7, "Adornment", Adornment);
            builder.AddComponentParameter(8, "AdornmentIcon", DiscordIcon);
            builder.AddComponentParameter(9, "Class", Class);
            // The cast to object is needed because AddComponentParameter takes object, and
            // MudBlazor picks the validation style from the delegate's runtime type.
            builder.AddComponentParameter(10, "Validation", (object)new Func<string, IEnumerable<string>>(GetWebsiteLinkErrors));
            builder.CloseComponent();
        }

        private Task OnValueChanged(string value)
        {
            // The local copy is updated before the callback awaits, so a re-render during the
            // parent's handler already shows the new text.
            Value = value;
            return ValueChanged.InvokeAsync(value);
        }

        /// <summary>
        /// A lazy iterator yields nothing for null or empty input, so the field is optional. Any
        /// other text that LinkValidator does not accept yields exactly one message.
        /// </summary>
        private IEnumerable<string> GetWebsiteLinkErrors(string value)
        {
            if (!string.IsNullOrEmpty(value) && !LinkValidator.IsDiscordInviteValid(value))
                yield return "Invalid discord invite link.";
        }
    }
}
