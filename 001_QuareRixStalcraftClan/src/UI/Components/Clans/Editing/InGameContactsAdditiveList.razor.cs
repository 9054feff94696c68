/*
 * Wraps the generic AdditiveEditList<string> as an editor for a clan's in-game contact names,
 * passing two-way bindings through for both the value collection and the pending new value. Each
 * entry is trimmed, then checked with CharacterNameValidator against the bound Region, both to
 * decide whether it may be added and to produce field error messages. Duplicates are refused, the
 * list is capped at ClanEditValidator.MaxInGameContacts entries, and each field is limited to
 * CharacterNameValidator.MaxLength characters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using QuareRix.StalcraftClan.UI.Components.Editing;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Editing
{
    public class InGameContactsAdditiveList : ComponentBase
    {
        private const string ExistingFieldIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M14,8c0-2.21-1.79-4-4-4S6,5.79,6,8s1.79,4,4,4S14,10.21,14,8z M17,10v2h6v-2H17z M2,18v2h16v-2c0-2.66-5.33-4-8-4 S2,15.34,2,18z\"/></g>";
        private const string NewFieldIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm-9-2V7H4v3H1v2h3v3h2v-3h3v-2H6zm9 4c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";

        [Parameter]
        public ICollection<string> Values { get; set; }
        [Parameter]
        public EventCallback<ICollection<string>> ValuesChanged { get; set; }
        /// <summary>
        /// EditorRequired makes the Razor compiler warn when a caller omits Region, and every name
        /// check depends on it.
        /// </summary>
        [Parameter, EditorRequired]
        public StalcraftRegion Region { get; set; }
        [Parameter]
        public string ExistingFieldClass { get; set; }
        /// <summary>
        /// NewValue and NewValueChanged form the bind pair for the text in the add field, separate
        /// from the committed Values.
        /// </summary>
        [Parameter]
        public string NewValue { get; set; }
        [Parameter]
        public EventCallback<string> NewValueChanged { get; init; }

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
            builder.OpenComponent<AdditiveEditList<string>>(0);
            builder.AddComponentParameter(1, "Values", this.Values);
            // The parent's callback is passed on through EventCallback.Factory, so edits made in
            // the inner list reach the parent's binding.
            builder.AddComponentParameter(2, "ValuesChanged", EventCallback.Factory.Create<ICollection<string>>(this, this.ValuesChanged));
            builder.AddComponentParameter(3, "AllowDuplicates", false);
            builder.AddComponentParameter(4, "CanAddValue", new Func<string, bool>(this.CanAddValue));
            builder.AddComponentParameter(5, "TransformValue", new Func<string, string>(this.TransformValue));
            builder.AddComponentParameter(6, "MaxCount", ClanEditValidator.MaxInGameContacts);
            builder.AddComponentParameter(7, "DebounceInterval", 200d);
            builder.AddComponentParameter(8, "ExistingFieldButtonIcon", ExistingFieldIcon);
            builder.AddComponentParameter(9, "ExistingFieldClass", this.ExistingFieldClass);
            builder.AddComponentParameter(10, "MaxLength", CharacterNameValidator.MaxLength);
            builder.AddComponentParameter(11, "NewFieldButtonIcon", NewFieldIcon);
            builder.AddComponentParameter(12, "ValidateOnStart", false);
            builder.AddComponentParameter(13, "Validation", (object)new Func<string, IEnumerable<string>>(this.GetValueErrors));
            builder.AddComponentParameter(14, "ReadOnly", false);
            builder.AddComponentParameter(15, "NewFieldLabel", "Add New");
            builder.AddComponentParameter(16, "Immediate", false);
            builder.AddComponentParameter(17, "NewValue", this.NewValue);
            builder.AddComponentParameter(18, "NewValueChanged", EventCallback.Factory.Create<string>(this, this.NewValueChanged));
            builder.CloseComponent();
        }

        /// <summary>
        /// A name can be added only when it passes CharacterNameValidator for the current Region,
        /// so changing Region changes which names are accepted.
        /// </summary>
        private bool CanAddValue(string value)
        {
            return CharacterNameValidator.IsNameValid(value, this.Region);
        }
        
        private string TransformValue(string value)
        {
            // Null passes through as null instead of throwing. Surrounding whitespace is removed,
            // for example "  Name  " becomes "Name".
            return value?.Trim();
        }

        private IEnumerable<string> GetValueErrors(string value)
        {
            // Null or empty input yields no error, so a blank add field isn't flagged. Otherwise
            // an invalid name yields exactly one message, and as an iterator nothing runs until
            // the caller enumerates it.
            if (!string.IsNullOrEmpty(value) && !CharacterNameValidator.IsNameValid(value, this.Region))
                yield return "In-game contact name is invalid.";
        }

        private Task OnValuesChangedAsync(ICollection<string> values)
        {
            // The task completes when the parent's handler does. If no delegate is bound,
            // InvokeAsync completes at once.
            return this.ValuesChanged.InvokeAsync(values); 
        }
    }
}
