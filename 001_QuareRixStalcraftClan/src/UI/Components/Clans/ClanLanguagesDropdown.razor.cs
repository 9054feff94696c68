/*
 * Edits a ClanLanguage flags value through a MudSelect by converting between one combined value
 * and a list of single languages. OnParametersSet splits Value into _selectedValues for the select
 * to show. When the user changes the selection, OnValuesChangedAsync merges the list back into one
 * value and reports it through ValueChanged. ValidateInternal runs on both paths and fills
 * _internalErrorText, which drives the select's Error and ErrorText. GetAllOrdered(ShowOther)
 * supplies the option items, and GetText and GetHelperText compare counts against that same list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public class ClanLanguagesDropdown : ComponentBase
{
    /// <summary>
    /// Individual languages taken from Value; it is null only until the first OnParametersSet, and
    /// rendering then passes an empty array.
    /// </summary>
    private IEnumerable<ClanLanguage> _selectedValues;
    /// <summary>
    /// Message shown by the select: the trimmed ErrorText from the parent, the max-count message,
    /// or null when neither applies.
    /// </summary>
    private string _internalErrorText;

    [Parameter] public string Class { get; init; }

    [Parameter] public bool Disabled { get; init; }

    [Parameter] public bool MultiSelect { get; init; }

    [Parameter] public bool SelectAll { get; init; }

    [Parameter] public bool Clearable { get; init; }

    [Parameter] public object Validation { get; init; }

    [Parameter] public bool Error { get; init; }

    [Parameter] public string ErrorText { get; init; }
    /// <summary>
    /// Because ValidateInternal copies a non-blank ErrorText into _internalErrorText, a parent
    /// ErrorText alone is enough to turn the error state on.
    /// </summary>
    private bool HasError => Error || !string.IsNullOrEmpty(_internalErrorText);

    [Parameter] public bool ShowEditHelperText { get; init; }

    /// <summary>The selected languages, combined into a single flags value.</summary>
    [Parameter] public ClanLanguage Value { get; set; }

    /// <summary>Called with the combined selection.</summary>
    [Parameter] public EventCallback<ClanLanguage> ValueChanged { get; init; }

    [Inject] private IUserContext UserContext { get; set; }
    [Inject] private IRenderLocation RenderLocation { get; set; }
    [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject] private ITypedAuthorizationService AuthService { get; set; }

    [Parameter] public string Label { get; init; } = "Language";

    [Parameter] public string Placeholder { get; init; } = "-";
    [Parameter] public string AllSelectedText { get; init; } = "All";

    [Parameter] public Variant Variant { get; init; } = Variant.Outlined;

    [Parameter] public Margin Margin { get; init; } = Margin.Dense;

    /// <summary>
    /// The default int.MaxValue means no limit. Going over the limit only produces a validation
    /// message and does not stop the user from selecting more.
    /// </summary>
    [Parameter] public int MaxCount { get; init; } = int.MaxValue;

    /// <summary>Whether the "Other" language is offered as an option.</summary>
    [Parameter] public bool ShowOther { get; init; } = true;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudSelect<ClanLanguage>>(0);
        __builder.AddComponentParameter(1, "Label", Label);
        __builder.AddComponentParameter(2, "Placeholder", Placeholder);
        __builder.AddComponentParameter(3, "Variant", Variant);
        __builder.AddComponentParameter(4, "Margin", Margin);
        __builder.AddComponentParameter(5, "Class", Class);
        __builder.AddComponentParameter(6, "Disabled", Disabled);
        __builder.AddComponentParameter(7, "MultiSelection", MultiSelect);
        __builder.AddComponentParameter(8, "SelectAll", SelectAll);
        __builder.AddComponentParameter(9, "Clearable", Clearable);
        __builder.AddComponentParameter(10, "ToStringFunc", new Func<ClanLanguage, string>(e => e.GetDisplayName()));
        // The select always receives a non-null collection, including before parameters have been
        // processed.
        __builder.AddComponentParameter(11, "SelectedValues", _selectedValues ?? Array.Empty<ClanLanguage>());
        // The selection round-trips through OnValuesChangedAsync, which recombines it into Value
        // before notifying the parent.
        __builder.AddComponentParameter(12, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<ClanLanguage>>(this, OnValuesChangedAsync));
        __builder.AddComponentParameter(13, "Validation", Validation);
        __builder.AddComponentParameter(14, "Error", HasError);
        __builder.AddComponentParameter(15, "ErrorText", _internalErrorText);
        // MudSelect calls GetText to build the text shown for the current selection, so a full
        // selection can appear as AllSelectedText.
        __builder.AddComponentParameter(16, "MultiSelectionTextFunc", new Func<List<string>, string>(GetText));
        __builder.AddComponentParameter(17, "HelperText", GetHelperText());
        __builder.AddAttribute(18, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // Options come from the same list that GetText and GetHelperText count, so all three
            // stay consistent when ShowOther changes.
            foreach (ClanLanguage language in ClanLanguageExtensions.GetAllOrdered(ShowOther))
            {
                __builder2.OpenComponent<MudSelectItem<ClanLanguage>>(19);
                __builder2.AddComponentParameter(20, "Value", language);
                __builder2.AddAttribute(21, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.AddContent(22, language.GetDisplayName());
                }));
                // Keying each item by its language lets Blazor match items across renders by
                // identity rather than by position.
                __builder2.SetKey(language);
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }

    protected override void OnParametersSet()
    {
        // Every parameter pass rebuilds the selection from Value, so whatever the parent passes
        // replaces the local selection.
        _selectedValues = Value.GetSetFlagsValues();
        ValidateInternal();
        base.OnParametersSet();
    }

    private Task OnValuesChangedAsync(IEnumerable<ClanLanguage> values)
    {
        // When BuildEnumFlags yields null, the combined value falls back to default, which is a
        // value with no flags set.
        ClanLanguage combined = values.BuildEnumFlags() ?? default;
        _selectedValues = values;
        // Value is updated locally so this component stays consistent before the parent passes the
        // new value back.
        Value = combined;
        ValidateInternal();
        return ValueChanged.InvokeAsync(Value);
    }

    private string GetText(List<string> values)
    {
        // when every option is picked we use a short label instead of listing them all
        int totalOptions = ClanLanguageExtensions.GetAllOrdered(ShowOther).Count();
        // Only the counts are compared. For example, with N options offered and N names selected,
        // the text becomes AllSelectedText, and otherwise the names are joined as "A, B".
        if (values.Count == totalOptions)
            return AllSelectedText;
        return string.Join(", ", values);
    }

    private void ValidateInternal()
    {
        // A non-blank parent ErrorText wins over the count check, which is then skipped.
        if (!string.IsNullOrWhiteSpace(ErrorText))
        {
            _internalErrorText = ErrorText.Trim();
            return;
        }

        // For example, with MaxCount 3 and four selected languages, the message becomes "Maximum 3
        // languages are allowed."
        if (_selectedValues is not null && _selectedValues.Count() > MaxCount)
        {
            _internalErrorText = $"Maximum {MaxCount} languages are allowed.";
            return;
        }
        _internalErrorText = null;
    }

    private string GetHelperText()
    {
        // Without ShowEditHelperText the select shows no helper text.
        if (ShowEditHelperText is false)
            return null;
        // If MaxCount covers every available option there is no real limit to communicate.
        int totalOptions = ClanLanguageExtensions.GetAllOrdered(ShowOther).Count();
        // For example, with MaxCount 2 and more than two options, the text reads "Pick up to 2
        // languages your clan speaks in."
        if (MaxCount < totalOptions)
            return $"Pick up to {MaxCount} languages your clan speaks in.";
        return "Pick the languages your clan speaks in.";
    }
}
