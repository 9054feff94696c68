/*
 * Renders one character statistic, choosing the markup from the runtime type of Value. A null
 * value becomes a placeholder dash. DateTime and TimeSpan values go to the shared InlineTimestamp
 * and InlineTimePeriod components, each with a tooltip. int and double values are turned into text
 * by CharacterStatFormatter together with StatID, and any other object falls back to its ToString
 * text. Class is applied in every branch except that fallback.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Characters
{
    public class CharacterStatValue : ComponentBase
    {
        /// <summary>
        /// Only the int and double branches read this; dates, periods and other objects render the
        /// same whatever the stat.
        /// </summary>
        [Parameter, EditorRequired]
        public string StatID { get; init; }

        [Parameter, EditorRequired]
        public object Value { get; init; }

        [Parameter]
        public string Class { get; init; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Null is tested first so the type patterns and the final ToString call never see a
            // null value. The branches use exact type patterns, so a boxed long or float matches
            // neither int nor double: for example, Value = 5L goes to the last branch and renders
            // as plain "5" with no span and no class.
            if (Value == null)
            {
                // Each frame in every branch has its own constant sequence number, which lets the
                // renderer's diff tell which branch produced the previous output when Value
                // changes type between renders.
                __builder.OpenElement(0, "span");
                __builder.AddAttribute(1, "class", Class);
                __builder.AddContent(2, "--");
                __builder.CloseElement();
            }
            else if (Value is DateTime date)
            {
                // A date is shown as a long date-time, and its tooltip shows the same moment in
                // relative form.
                __builder.OpenComponent<InlineTimestamp>(3);
                __builder.AddComponentParameter(4, "Timestamp", date);
                __builder.AddComponentParameter(5, "CssClass", Class);
                __builder.AddComponentParameter(6, "EnableTooltip", true);
                __builder.AddComponentParameter(7, "Format", Globalization.TimestampFormat.LongDateTime);
                __builder.AddComponentParameter(8, "TooltipFormat", Globalization.TimestampFormat.RelativeMediumPrecision);
                __builder.CloseComponent();
            }
            else if (Value is TimeSpan timespan)
            {
                // A period is shown in low precision, and the tooltip shows the medium-precision
                // version of the same span.
                __builder.OpenComponent<InlineTimePeriod>(9);
                __builder.AddComponentParameter(10, "Period", timespan);
                __builder.AddComponentParameter(11, "CssClass", Class);
                __builder.AddComponentParameter(12, "Format", Globalization.TimePeriodFormat.LowPrecision);
                __builder.AddComponentParameter(13, "EnableTooltip", true);
                __builder.AddComponentParameter(14, "TooltipFormat", Globalization.TimePeriodFormat.MediumPrecision);
                __builder.CloseComponent();
            }
            else if (Value is int intStat)
            {
                __builder.OpenElement(15, "span");
                __builder.AddAttribute(16, "class", Class);
                // The formatter receives the stat ID along with the number, and the string it
                // returns is added as text content.
                __builder.AddContent(17, CharacterStatFormatter.FormatIntegerStat(this.StatID, intStat));
                __builder.CloseElement();
            }
            else if (Value is double doubleStat)
            {
                __builder.OpenElement(18, "span");
                __builder.AddAttribute(19, "class", Class);
                __builder.AddContent(20, CharacterStatFormatter.FormatDecimalStat(this.StatID, doubleStat));
                __builder.CloseElement();
            }
            else
            {
                // This branch has no wrapping element, so Class is not applied here.
                __builder.AddContent(21, Value.ToString());
            }
        }
    }
}
