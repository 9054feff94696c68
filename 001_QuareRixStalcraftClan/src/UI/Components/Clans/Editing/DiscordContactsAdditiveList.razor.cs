/*
 * Renders a Discord-username list editor by configuring one generic AdditiveEditList<string> with
 * this component's parameters and three callbacks. The parent owns two things: the committed list
 * (Values/ValuesChanged) and the text still being typed (NewValue/NewValueChanged). Each pair is
 * passed straight through so the parent can bind it two-way. SupportDiscriminators drives the
 * length cap, the add check and the error check alike, so all three stay consistent.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Editing;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Editing;

public class DiscordContactsAdditiveList : ComponentBase
{
    [Inject]
    private IUserContext UserContext { get; set; }
    [Inject]
    private IRenderLocation RenderLocation { get; set; }
    [Inject]
    private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject]
    private ITypedAuthorizationService AuthService { get; set; }

    [Parameter]
    public ICollection<string> Values { get; set; }
    [Parameter]
    public EventCallback<ICollection<string>> ValuesChanged { get; set; }
    [Parameter]
    public string ExistingFieldClass { get; set; }
    [Parameter]
    public string NewValue { get; set; }
    [Parameter]
    public EventCallback<string> NewValueChanged { get; init; }
    /// <summary>
    /// Defaults to true, so callers that omit it get the longer length cap and
    /// discriminator-tolerant validation.
    /// </summary>
    [Parameter]
    public bool SupportDiscriminators { get; set; } = true;
    
    /// <summary>
    /// Recomputed on every render, so toggling SupportDiscriminators also changes the MaxLength
    /// handed to the child on the next render.
    /// </summary>
    private int MaxLength => SupportDiscriminators ? DiscordUsernameValidator.MaxLengthWithDiscriminator : DiscordUsernameValidator.MaxLength;

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match each frame to the same one on
    /// later renders; keep them constant when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdditiveEditList<string>>(0);
        builder.AddComponentParameter(1, "Values", Values);
        builder.AddComponentParameter(2, "ValuesChanged", EventCallback.Factory.Create<ICollection<string>>(this, ValuesChanged));
        // Duplicate rejection is left to the child list through this flag; nothing here checks for
        // repeats.
        builder.AddComponentParameter(3, "AllowDuplicates", false);
        builder.AddComponentParameter(4, "CanAddValue", new Func<string, bool>(CanAddValue));
        builder.AddComponentParameter(5, "TransformValue", new Func<string, string>(TransformValue));
        builder.AddComponentParameter(6, "MaxCount", ClanEditValidator.MaxDiscordContacts);
        builder.AddComponentParameter(7, "DebounceInterval", 200d);
        builder.AddComponentParameter(8, "ExistingFieldButtonIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M14,8c0-2.21-1.79-4-4-4S6,5.79,6,8s1.79,4,4,4S14,10.21,14,8z M17,10v2h6v-2H17z M2,18v2h16v-2c0-2.66-5.33-4-8-4 S2,15.34,2,18z\"/></g>");
        builder.AddComponentParameter(9, "ExistingFieldClass", ExistingFieldClass);
        builder.AddComponentParameter(10, "MaxLength", MaxLength);
        builder.AddComponentParameter(11, "NewFieldButtonIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm-9-2V7H4v3H1v2h3v3h2v-3h3v-2H6zm9 4c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>");
        builder.AddComponentParameter(12, "ValidateOnStart", false);
        builder.AddComponentParameter(13, "Validation", (object)new Func<string, IEnumerable<string>>(GetValueErrors));
        builder.AddComponentParameter(14, "ReadOnly", false);
        builder.AddComponentParameter(15, "NewFieldLabel", "Add New");
        builder.AddComponentParameter(16, "Immediate", false);
        builder.AddComponentParameter(17, "NewValue", NewValue);
        builder.AddComponentParameter(18, "NewValueChanged", EventCallback.Factory.Create<string>(this, NewValueChanged));
        builder.CloseComponent();
    }

    /// <summary>
    /// Gates the add action: a value is accepted only when the validator passes it under the
    /// current discriminator setting.
    /// </summary>
    private bool CanAddValue(string value) => DiscordUsernameValidator.IsNameValid(value, SupportDiscriminators);

    /// <summary>
    /// Trims surrounding whitespace before the value is used; a null value stays null instead of
    /// throwing.
    /// </summary>
    private string TransformValue(string value) => value?.Trim();

    /// <summary>
    /// Null or empty input yields no errors, so an untouched field is not flagged. A non-empty
    /// value that fails the same check as CanAddValue yields exactly one message.
    /// </summary>
    private IEnumerable<string> GetValueErrors(string value)
    {
        if (!string.IsNullOrEmpty(value) && !DiscordUsernameValidator.IsNameValid(value, SupportDiscriminators))
            yield return "Must be a valid Discord username";
    }

    private Task OnValuesChangedAsync(ICollection<string> values) => ValuesChanged.InvokeAsync(values);
}
