/*
 * Renders the editor for an IP address condition as a two-column MudBlazor grid, with a text field
 * for the CIDR network and a Negate checkbox. Both inputs read from the bound Condition. Each edit
 * is written straight back into that object, and RaiseChangedAsync then hands the same object to
 * the parent. The validation message comes from the condition's own validity check rather than
 * from parsing the typed text.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching.Conditions;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching.Conditions
{
    public class IPAddressRequestMatchConditionBoxContents : ConditionBoxContentsBase<IPAddressRequestMatchConditionInfo>
    {
        /// <summary>
        /// Blazor fills these four when the component is created; an unregistered service makes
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

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Class", "flex-grow-1 align-center");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(3);
                // On small screens each item takes the full width (xs 12); from md up, the text
                // field gets 10 of the 12 columns and the checkbox gets 2.
                grid.AddComponentParameter(4, "xs", 12);
                grid.AddComponentParameter(5, "md", 10);
                grid.AddComponentParameter(6, "Class", "py-0");
                grid.AddComponentParameter(7, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(8);
                    item.AddComponentParameter(9, "Label", "IP Address");
                    item.AddComponentParameter(10, "HelperText", "IPv4 or IPv6, CIDR format required.");
                    item.AddComponentParameter(11, "Validation", new Func<string, string>(this.Validation));
                    item.AddComponentParameter(12, "Disabled", this.Disabled);
                    item.AddComponentParameter(13, "Margin", Margin.Dense);
                    item.AddComponentParameter(14, "Variant", Variant.Text);
                    item.AddComponentParameter(15, "Placeholder", "127.0.0.1/32");
                    // Immediate makes ValueChanged fire on each keystroke instead of on blur, so
                    // the condition and the parent update as the user types.
                    item.AddComponentParameter(16, "Immediate", true);
                    item.AddComponentParameter(17, "FullWidth", true);
                    item.AddComponentParameter(18, "Value", this.Condition.Value);
                    item.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string value) =>
                    {
                        // The condition is updated before the parent is notified, so the parent
                        // sees the new value through the shared object.
                        this.Condition.Value = value;
                        await this.RaiseChangedAsync();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(21);
                grid.AddComponentParameter(22, "xs", 12);
                grid.AddComponentParameter(23, "md", 2);
                grid.AddComponentParameter(24, "Class", "py-0");
                grid.AddComponentParameter(25, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudCheckBox<bool>>(26);
                    item.AddComponentParameter(27, "Label", "Negate");
                    item.AddComponentParameter(28, "Disabled", this.Disabled);
                    item.AddComponentParameter(29, "Value", this.Condition.IsNegated);
                    item.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<bool>(this, async (bool value) =>
                    {
                        // Uses the same write-then-notify order as the text field, and the
                        // negation flag travels in the same condition object.
                        this.Condition.IsNegated = value;
                        await this.RaiseChangedAsync();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Ignores its argument and reports on Condition.IsValid, so the message reflects whatever
        /// Condition.Value holds when validation runs.
        /// </summary>
        private string Validation(string value)
        {
            // A null return tells MudBlazor the field is valid; any returned string is shown as
            // the error.
            if (this.Condition.IsValid)
                return null;
            return "Not a valid IPv4/IPv6 CIDR network.";
        }
    }
}
