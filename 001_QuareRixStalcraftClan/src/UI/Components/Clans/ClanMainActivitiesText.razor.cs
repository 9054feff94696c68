/*
 * Shows a ClanActivity flags value as a bold "Main Activity:" or "Main Activities:" label followed
 * by the display names joined with commas. OnParametersSet caches Typo and Activities, splits the
 * flags into an array, and marks the component dirty only when one of them changes. ShouldRender
 * returns that flag and clears it, so unchanged parameters do not cause re-rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public class ClanMainActivitiesText : ComponentBase
{
    private Typo _typo;
    private ClanActivity _activities;
    /// <summary>
    /// Set by MarkDirty and consumed by ShouldRender, which allows one render per detected change.
    /// </summary>
    private bool _dirty;

    private ClanActivity[] _destructuredValues = Array.Empty<ClanActivity>();

    [Parameter]
    [EditorRequired]
    public ClanActivity Activities { get; init; }

    [Parameter] public Typo Typo { get; init; } = Typo.body2;

    /// <summary>
    /// The plural label is used only when more than one activity flag is set.
    /// </summary>
    private string Label => _destructuredValues.Length > 1 ? "Main Activities" : "Main Activity";

    [Inject] private IUserContext UserContext { get; set; }
    [Inject] private IRenderLocation RenderLocation { get; set; }
    [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject] private ITypedAuthorizationService AuthService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // An empty flags value renders no output.
        if (_activities == default)
            return;

        __builder.OpenComponent<MudText>(0);
        __builder.AddComponentParameter(1, "Typo", _typo);
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenElement(3, "b");
            __builder2.AddContent(4, Label);
            __builder2.AddContent(5, ": ");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(6, "\n        ");
            __builder2.OpenElement(7, "text");
            __builder2.AddContent(8, string.Join(", ", _destructuredValues.Select(l => l.GetDisplayName())));
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        if (_typo != Typo)
        {
            _typo = Typo;
            MarkDirty();
        }
        if (_activities != Activities)
        {
            _activities = Activities;
            // The array of set flags is rebuilt only when the activities value changes. The names
            // appear in the order GetSetFlagsValues returns them.
            _destructuredValues = _activities.GetSetFlagsValues().ToArray();
            MarkDirty();
        }
    }

    protected override bool ShouldRender()
    {
        // Because the flag is cleared here, a later StateHasChanged with the same parameters skips
        // rendering.
        bool result = _dirty;
        _dirty = false;
        return result;
    }

    private void MarkDirty() => _dirty = true;
}
