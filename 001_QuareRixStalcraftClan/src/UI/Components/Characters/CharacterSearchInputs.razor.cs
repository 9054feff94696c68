/*
 * Renders the region dropdown and the character name field as two grid items, and validates the
 * name against rules that depend on the region. The parent owns both values: changes go out
 * through NameChanged and RegionChanged and come back in as parameters. NameValidation checks the
 * name field on each input, and a region change runs that validation again before the parent is
 * told. A caller holding a reference can force validation, optionally with an error text that
 * takes priority over the normal rules.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Characters
{
    public class CharacterSearchInputs : ComponentBase
    {
        /// <summary>
        /// Assigned by the reference capture during rendering; ForceValidateAsync reaches the field
        /// through it, so it is available only after the field has rendered.
        /// </summary>
        private MudTextField<string> _nameField;

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }
        [Parameter]
        public bool IsLoading { get; init; }
        /// <summary>
        /// Once set, every validation returns it until it is set back to null, empty or whitespace.
        /// </summary>
        [Parameter]
        public string OverrideErrorText { get; set; }
        [Parameter]
        public string Class { get; init; }
        [Parameter]
        public string Name { get; set; }
        [Parameter]
        public EventCallback<string> NameChanged { get; init; }
        [Parameter]
        public StalcraftRegion Region { get; set; }
        [Parameter]
        public EventCallback<StalcraftRegion> RegionChanged { get; init; }
        [Parameter]
        public EventCallback<KeyboardEventArgs> OnEnterPress { get; init; }
        /// <summary>
        /// When true, an empty or null name shows no error, but a whitespace-only name still goes
        /// through the region's rules.
        /// </summary>
        [Parameter]
        public bool HideErrorIfEmpty { get; init; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            // The two items share the 12-column row at each breakpoint: 4+8 on xs, 3+9 on sm and
            // 2+10 on md.
            builder.AddComponentParameter(1, nameof(MudItem.xs), 4);
            builder.AddComponentParameter(2, nameof(MudItem.sm), 3);
            builder.AddComponentParameter(3, nameof(MudItem.md), 2);
            builder.AddAttribute(4, nameof(MudItem.ChildContent), (RenderFragment)(regionContent =>
            {
                regionContent.OpenComponent<StalcraftRegionDropdown>(5);
                regionContent.AddComponentParameter(6, nameof(StalcraftRegionDropdown.Value), Region);
                regionContent.AddComponentParameter(7, nameof(StalcraftRegionDropdown.ValueChanged),
                    EventCallback.Factory.Create<StalcraftRegion>(this, new Func<StalcraftRegion, Task>(OnRegionChangedAsync)));
                regionContent.AddComponentParameter(8, nameof(StalcraftRegionDropdown.Disabled), IsLoading);
                regionContent.AddComponentParameter(9, nameof(StalcraftRegionDropdown.Variant), Variant.Outlined);
                regionContent.AddComponentParameter(10, nameof(StalcraftRegionDropdown.Class), Class);
                regionContent.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(12);
            builder.AddComponentParameter(13, nameof(MudItem.xs), 8);
            builder.AddComponentParameter(14, nameof(MudItem.sm), 9);
            builder.AddComponentParameter(15, nameof(MudItem.md), 10);
            builder.AddAttribute(16, nameof(MudItem.ChildContent), (RenderFragment)(nameContent =>
            {
                nameContent.OpenComponent<MudTextField<string>>(17);
                nameContent.AddComponentParameter(18, nameof(MudTextField<string>.Value), Name);
                // Wraps the parent's callback directly, so the typed value is not stored here; it
                // reaches Name only when the parent passes it back in.
                nameContent.AddComponentParameter(19, nameof(MudTextField<string>.ValueChanged), EventCallback.Factory.Create<string>(this, NameChanged));
                nameContent.AddComponentParameter(20, nameof(MudTextField<string>.Margin), Margin.Dense);
                nameContent.AddComponentParameter(21, nameof(MudTextField<string>.Variant), Variant.Outlined);
                nameContent.AddComponentParameter(22, nameof(MudTextField<string>.Label), "Character Name");
                nameContent.AddComponentParameter(23, nameof(MudTextField<string>.Class), Class);
                nameContent.AddComponentParameter(24, nameof(MudTextField<string>.Disabled), IsLoading);
                nameContent.AddComponentParameter(25, nameof(MudTextField<string>.Clearable), true);
                // The input is capped at the validator's maximum length, so longer names cannot be
                // entered.
                nameContent.AddComponentParameter(26, nameof(MudTextField<string>.MaxLength), CharacterNameValidator.MaxLength);
                nameContent.AddComponentParameter(27, nameof(MudTextField<string>.Adornment), Adornment.End);
                nameContent.AddComponentParameter(28, nameof(MudTextField<string>.OnKeyUp),
                    EventCallback.Factory.Create<KeyboardEventArgs>(this, new Func<KeyboardEventArgs, Task>(OnKeyUpAsync)));
                nameContent.AddComponentParameter(29, nameof(MudTextField<string>.Validation), new Func<string, string>(NameValidation));
                // Immediate makes the value update, and validation run, on each input rather than
                // only when the field loses focus.
                nameContent.AddComponentParameter(30, nameof(MudTextField<string>.Immediate), true);
                nameContent.AddComponentReferenceCapture(31, value => _nameField = (MudTextField<string>)value);
                nameContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Stores the error text first so that the validation run that follows returns it.
        /// </summary>
        public Task ForceValidateAsync(string overrideError)
        {
            OverrideErrorText = overrideError;
            return ForceValidateAsync();
        }

        public Task ForceValidateAsync()
            => _nameField?.Validate();

        private async Task OnRegionChangedAsync(StalcraftRegion region)
        {
            // The new region has to be set before validating, because NameValidation picks its
            // rules from Region.
            Region = region;
            // in case we need to override english error
            await ForceValidateAsync();
            await RegionChanged.InvokeAsync(Region);
        }

        /// <summary>
        /// Only Enter, as judged by IsEnter, is forwarded; any other key completes at once.
        /// </summary>
        private Task OnKeyUpAsync(KeyboardEventArgs e) 
            => e.IsEnter() ? OnEnterPress.InvokeAsync(e) : Task.CompletedTask;

        /// <summary>
        /// Checks run in priority order, and a null return means the name is accepted. With
        /// OverrideErrorText set to "taken", every name yields "taken". With no override,
        /// HideErrorIfEmpty set and an empty name, the result is null. Otherwise RU uses the
        /// Russian-region rules, and EU or any other region uses the global rules.
        /// </summary>
        private string NameValidation(string name)
        {
            if (!string.IsNullOrWhiteSpace(OverrideErrorText))
                return OverrideErrorText;
            if (HideErrorIfEmpty && string.IsNullOrEmpty(name))
                return null;
            return Region == StalcraftRegion.RU
                ? CharacterNameValidator.ValidationDelegateRussianRegion(name)
                : CharacterNameValidator.ValidationDelegateGlobalRegion(name);
        }
    }
}
