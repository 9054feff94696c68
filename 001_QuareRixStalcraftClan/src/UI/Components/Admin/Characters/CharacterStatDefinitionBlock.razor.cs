/*
 * Displays one character stat definition in a Blazor component. When a definition with a new ID
 * arrives, it records that definition's order and winning condition as a baseline for HasChanges
 * and marks the component for one re-render.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Characters;

public partial class CharacterStatDefinitionBlock : ComponentBase
{
    private string _id;
    /// <summary>
    /// Set when a new definition ID arrives; ShouldRender reads and clears it, so further parameter
    /// sets with the same ID skip rendering.
    /// </summary>
    private bool _dirty;

    private int _previousOrder;
    private CharacterStatCompareWinningCondition _previousWinningCondition;

    [Parameter, EditorRequired]
    public CharacterStatDefinition StatDefinition { get; init; } = default!;

    [Parameter]
    public bool IsNew { get; init; }    

    [Inject]
    private IUserContext UserContext { get; set; }
    [Inject]
    private IRenderLocation RenderLocation { get; set; }
    [Inject]
    private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject]
    private ITypedAuthorizationService AuthService { get; set; }

    /// <summary>
    /// Compares the current values with the baseline captured in OnParametersSet; false while no
    /// definition is set.
    /// </summary>
    private bool HasChanges
        => StatDefinition != null
            && (_previousOrder != StatDefinition.Order
                || _previousWinningCondition != StatDefinition.CompareWinningCondition);

    protected override void OnParametersSet()
    {
        if (StatDefinition != null && _id != StatDefinition.ID)
        {
            _id = StatDefinition.ID;
            _previousOrder = StatDefinition.Order;
            _previousWinningCondition = StatDefinition.CompareWinningCondition;
            _dirty = true;
        }
        base.OnParametersSet();
    }

    protected override bool ShouldRender()
    {
        bool dirty = _dirty;
        _dirty = false;
        return dirty;
    }

    /// <summary>
    /// For example, key "en" yields "EN: ".
    /// </summary>
    private string GetTranslationLanguage(KeyValuePair<string, string> translation)
        => $"{translation.Key.ToUpperInvariant()}: ";
}
