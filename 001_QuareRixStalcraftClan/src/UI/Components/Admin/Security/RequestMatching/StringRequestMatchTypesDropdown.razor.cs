/*
 * Renders a MudSelect for choosing how a request string is matched, listing the match types in a
 * fixed order under their display names. Picking an item stores it in Value and then forwards it
 * through ValueChanged, which lets the component be used with two-way binding. The helper text
 * under the select is rebuilt on every render from the current type's description. A note is
 * appended when the string is a path or a query string.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching
{
    public class StringRequestMatchTypesDropdown : ComponentBase
    {
        /// <summary>
        /// The order here is the order items appear in the dropdown, positive types first; a
        /// match type left out of this array can never be picked, though a bound Value holding it
        /// still renders through ToStringFunc.
        /// </summary>
        private static readonly StringRequestMatchType[] _displayOrder = new StringRequestMatchType[]
        {
            StringRequestMatchType.Equals,
            StringRequestMatchType.Regex,
            StringRequestMatchType.StartsWith,
            StringRequestMatchType.EndsWith,
            StringRequestMatchType.Contains,
            StringRequestMatchType.NotEquals,
            StringRequestMatchType.NotRegex,
            StringRequestMatchType.NotStartsWith,
            StringRequestMatchType.NotEndsWith,
            StringRequestMatchType.NotContains
        };

        /// <summary>
        /// Blazor resolves these four when the component is created; a missing registration makes
        /// creation throw.
        /// </summary>
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// These defaults apply when the parent omits the parameter; Label, Variant and Margin pass
        /// straight through to MudSelect.
        /// </summary>
        [Parameter]
        public string Label { get; init; } = "Match Type";
        [Parameter]
        public Variant Variant { get; init; } = Variant.Outlined;
        [Parameter]
        public Margin Margin { get; init; } = Margin.Dense;
        [Parameter]
        public bool Disabled { get; init; }
        [Parameter]
        public string Class { get; init; }
        /// <summary>
        /// When both flags are set, the path note wins because GetHelperText checks IsPathString
        /// first.
        /// </summary>
        [Parameter]
        public bool IsPathString { get; init; }
        [Parameter]
        public bool IsQueryString { get; init; }
        /// <summary>
        /// Unlike the other parameters, this one is settable because OnValueChanged writes the
        /// selection here before the parent binds it back.
        /// </summary>
        [Parameter]
        public StringRequestMatchType Value { get; set; }
        [Parameter]
        public EventCallback<StringRequestMatchType> ValueChanged { get; init; } 

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<StringRequestMatchType>>(0);
            builder.AddComponentParameter(1, "Label", this.Label);
            builder.AddComponentParameter(2, "Variant", this.Variant);
            builder.AddComponentParameter(3, "Margin", this.Margin);
            builder.AddComponentParameter(4, "Class", this.Class);
            builder.AddComponentParameter(5, "Disabled", this.Disabled);
            builder.AddComponentParameter(6, "ToStringFunc", new Func<StringRequestMatchType, string>(type => type.GetDisplayName()));
            builder.AddComponentParameter(7, "Value", this.Value);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<StringRequestMatchType>(this, this.OnValueChanged));
            builder.AddComponentParameter(9, "HelperText", this.GetHelperText());
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content =>
            {
                // Every item in the loop shares sequence numbers 11 to 14, since repeated numbers
                // from one call site are how Blazor expects loop output to be built.
                foreach (StringRequestMatchType type in _displayOrder)
                {
                    content.OpenComponent<MudSelectItem<StringRequestMatchType>>(11);
                    content.AddComponentParameter(12, "Value", type);
                    content.AddComponentParameter(13, "ChildContent", (RenderFragment)(item => item.AddContent(14, type.GetDisplayName())));
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Storing the value first means the next render, which recomputes the helper text from
        /// this.Value, shows the new type's description even before the parent passes the value
        /// back.
        /// </summary>
        private Task OnValueChanged(StringRequestMatchType value)
        {
            this.Value = value;
            return this.ValueChanged.InvokeAsync(this.Value);
        }

        /// <summary>
        /// Example: with IsQueryString true and IsPathString false, the result is the type's
        /// description followed by " Takes '?' into account."; with neither flag set, it is the
        /// description alone.
        /// </summary>
        public string GetHelperText()
        {
            string helperText = this.Value.GetDescriptionText();
            if (this.IsPathString)
            {
                helperText += " Takes '/' into account.";
            }
            else if (this.IsQueryString)
            {
                helperText += " Takes '?' into account.";
            }
            return helperText;
        }
    }
}
