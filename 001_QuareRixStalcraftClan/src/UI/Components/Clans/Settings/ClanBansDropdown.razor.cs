/*
 * Wraps a MudSelect over ClanBanType that offers a fixed list of four ban types. Each option shows
 * the type's display name, and the selected type's description appears as helper text. Label,
 * variant, margin, class, disabled state and validation pass straight to the select. Value and
 * ValueChanged form a two-way binding pair: on selection, OnValueChanged stores the new value
 * locally and then raises ValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Settings;

/// <summary>Dropdown for selecting types of clan bans</summary>
public class ClanBansDropdown : ComponentBase
{
    [Inject]
    private IUserContext UserContext { get; set; }
    [Inject]
    private IRenderLocation RenderLocation { get; set; }
    [Inject]
    private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject]
    private ITypedAuthorizationService AuthService { get; set; }

    /// <summary>Form field label</summary>
    [Parameter]
    public string Label { get; init; } = "Restriction Type";
    /// <summary>Disables the field</summary>
    [Parameter]
    public bool Disabled { get; init; }
    /// <summary>Form field variant</summary>
    [Parameter]
    public Variant Variant { get; init; } = Variant.Outlined;
    /// <summary>Form margin</summary>
    [Parameter]
    public Margin Margin { get; init; } = Margin.Dense;
    /// <summary>CSS classes to apply</summary>
    [Parameter]
    public string Class { get; init; }
    /// <summary>Form validation</summary>
    [Parameter]
    public object Validation { get; init; }

    /// <summary>Selected value</summary>
    [Parameter]
    public ClanBanType Value { get; set; }
    /// <summary>Callback for <see cref="Value"/></summary>
    [Parameter]
    public EventCallback<ClanBanType> ValueChanged { get; init; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<ClanBanType>>(0);
        builder.AddComponentParameter(1, "Label", Label);
        builder.AddComponentParameter(2, "Variant", Variant);
        builder.AddComponentParameter(3, "Margin", Margin);
        builder.AddComponentParameter(4, "Class", Class);
        builder.AddComponentParameter(5, "Disabled", Disabled);
        // Makes the select show a type's display name rather than the enum member name.
        builder.AddComponentParameter(6, "ToStringFunc", new Func<ClanBanType, string>(type => type.GetDisplayName()));
        builder.AddComponentParameter(7, "Value", Value);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<ClanBanType>(this, OnValueChanged));
        builder.AddComponentParameter(9, "Validation", Validation);
        // The helper text follows the current Value, so it changes with each selection once the
        // component re-renders.
        builder.AddComponentParameter(10, "HelperText", Value.GetDescriptionText());
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(items =>
        {
            // Only these four types are offered, in this order. The array is rebuilt on every
            // render of the item list.
            ClanBanType[] types = { ClanBanType.Global, ClanBanType.AnyEditing, ClanBanType.Views, ClanBanType.DisplayingDescription };
            foreach (ClanBanType type in types)
            {
                // Every loop pass reuses sequence numbers 12 to 15. Blazor matches the items by
                // position because no key is set.
                items.OpenComponent<MudSelectItem<ClanBanType>>(12);
                items.AddComponentParameter(13, "Value", type);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(item => item.AddContent(15, type.GetDisplayName())));
                items.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Stores the value before raising ValueChanged, so the select and its helper text show the new
    /// type even if the parent does not write it back.
    /// </summary>
    private Task OnValueChanged(ClanBanType value)
    {
        this.Value = value;
        return ValueChanged.InvokeAsync(Value);
    }
}
