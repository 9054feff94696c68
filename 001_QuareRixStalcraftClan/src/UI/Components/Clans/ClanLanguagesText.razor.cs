/*
 * Shows a ClanLanguage flags value as a bold "Language:" or "Languages:" label followed by a
 * comma-separated list of display names. OnParametersSet caches Typo and Languages, splits the
 * flags into an array, and sets _dirty only when one of them actually changes. ShouldRender
 * consumes that flag, so parent re-renders that pass the same values skip rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public class ClanLanguagesText : ComponentBase
{
    private Typo _typo;
    private ClanLanguage _languages;
    /// <summary>
    /// Set by MarkDirty when a cached parameter changes, and cleared each time ShouldRender reads
    /// it.
    /// </summary>
    private bool _dirty;

    private ClanLanguage[] _destructuredValues = Array.Empty<ClanLanguage>();

    [Parameter]
    [EditorRequired]
    public ClanLanguage Languages { get; init; }

    [Parameter] public Typo Typo { get; init; } = Typo.body2;

    /// <summary>
    /// The plural label is used only when more than one language is set.
    /// </summary>
    private string Label => _destructuredValues.Length > 1 ? "Languages" : "Language";

    [Inject] private IUserContext UserContext { get; set; }
    [Inject] private IRenderLocation RenderLocation { get; set; }
    [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject] private ITypedAuthorizationService AuthService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // A value with no flags set renders nothing at all.
        if (_languages == default)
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
        if (_languages != Languages)
        {
            _languages = Languages;
            // The split and ordered array is built once per change of value, not on every render.
            _destructuredValues = _languages.Order(true).ToArray();
            MarkDirty();
        }
    }

    protected override bool ShouldRender()
    {
        // The flag is reset here, so a later StateHasChanged with unchanged parameters does not
        // re-render. Blazor's first render does not consult ShouldRender.
        bool result = _dirty;
        _dirty = false;
        return result;
    }

    private void MarkDirty() => _dirty = true;
}
