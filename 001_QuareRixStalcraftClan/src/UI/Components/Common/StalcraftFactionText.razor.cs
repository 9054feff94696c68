/*
 * Builds the CSS class and style strings for a faction label and its optional logo. The label
 * always gets "faction-color". When UseFactionColor is set, it also gets a class named after the
 * faction, followed by any caller Class. The logo gets "faction-logo" plus LogoClass and a minimum
 * width slightly above LogoSize.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using MudBlazor.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public partial class StalcraftFactionText : ComponentBase
    {
        [Parameter]
        public bool UseFactionColor { get; init; } = true;
        [Parameter]
        public bool ShowFactionLogo { get; init; } = false;
        [Parameter]
        public int LogoSize { get; init; } = 19;
        [Parameter]
        public string LogoClass { get; init; } = null;
        [Parameter]
        public Typo Typo { get; init; } = Typo.inherit;
        [Parameter, EditorRequired]
        public StalcraftFaction Faction { get; init; }
        [Parameter]
        public RenderFragment ChildContent { get; init; }
        [Parameter]
        public string Class { get; init; }
        [Parameter]
        public string Style { get; init; }

        private string CssClass
        {
            get
            {
                CssBuilder builder = new CssBuilder("faction-color");
                // The color class is added only when UseFactionColor is true and comes before the
                // caller Class.
                builder.AddClass(GetColorClass(), UseFactionColor);
                builder.AddClass(Class);
                return builder.Build();
            }
        }

        private string LogoCssClass
        {
            get
            {
                CssBuilder builder = new CssBuilder("faction-logo");
                builder.AddClass(LogoClass);
                return builder.Build();
            }
        }

        /// <summary>
        /// Two pixels are added over the logo size, so the default LogoSize of 19 gives "min-width:
        /// 21px;".
        /// </summary>
        private string LogoStyle => $"min-width: {LogoSize + 2}px;";

        private string GetColorClass()
        {
            // Only these six single factions have a color class. Any other value, including
            // combined flags, yields null.
            string colorClass = Faction switch
            {
                StalcraftFaction.Loners => "loners",
                StalcraftFaction.Bandits => "bandits",
                StalcraftFaction.Duty => "duty",
                StalcraftFaction.Freedom => "freedom",
                StalcraftFaction.Mercenaries => "mercenaries",
                StalcraftFaction.Covenant => "covenant",
                _ => null
            };
            return colorClass;
        }
    }
}
