/*
 * Renders one audit system event as a dense card. The header holds an optional icon, a display
 * name and the event's timestamp shown twice, as a short date and as a long time. The body hosts a
 * content component chosen for the event. OnParametersSet asks the injected picker for that
 * component's data, or builds fallback data from the event's runtime type when the picker finds
 * none. BuildRenderTree then either renders the chosen type through DynamicComponent, passing
 * Event and Loading by name, or shows a warning alert when no component type is available.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities.Auditing;
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Auditing
{
    public class SystemEventBox : ComponentBase
    {
        /// <summary>
        /// Reassigned on every parameter update and read throughout BuildRenderTree; it stays null
        /// only until OnParametersSet has run.
        /// </summary>
        private SystemEventContentComponentData _componentData;

        /// <summary>
        /// Required: the fallback in OnParametersSet calls GetType on it, so a null Event with no
        /// picker match throws there.
        /// </summary>
        [Parameter, EditorRequired]
        public SystemEventInfoBase Event { get; init; }
        /// <summary>
        /// Forwarded unchanged to the hosted content component through BuildComponentParameters.
        /// </summary>
        [Parameter]
        public bool Loading { get; init; }

        #region Services
        /// <summary>
        /// Maps an event to the SystemEventContentComponentData that drives the icon, title and
        /// body; it may return null.
        /// </summary>
        [Inject]
        private ISystemEventContentComponentPicker ComponentPicker { get; set; }
        [Inject]
        private global::QuareRix.StalcraftClan.Security.IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private UI.Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private global::QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }
        #endregion

        protected override void OnParametersSet()
        {
            // Recomputed on each parameter set, so a box reused for a different Event picks that
            // event's own component data.
            this._componentData = ComponentPicker.FindComponentForEvent(Event);
            if (this._componentData == null)
            {
                Type type = this.Event.GetType();
                // Fallback when the picker has no match: data built from the event's runtime type
                // and that type's short name, with the other two arguments null, so the card still
                // renders instead of being skipped.
                this._componentData = new SystemEventContentComponentData(type, null, type.Name, null);
            }
            base.OnParametersSet();
        }

        /// <summary>
        /// Keys are the nameof values of this box's own properties ("Event" and "Loading"), so
        /// every hosted component must declare parameters with exactly those names;
        /// DynamicComponent passes them by name. A new dictionary is built on each render.
        /// </summary>
        private IDictionary<string, object> BuildComponentParameters()
        {
            IDictionary<string, object> componentParameters = new Dictionary<string, object>(1)
            {
                { nameof(Event), this.Event },
                { nameof(Loading), this.Loading },
            };
            return componentParameters;
        }

        /// <summary>
        /// Hand-written render tree: each sequence number is a fixed constant tied to its source
        /// position, and Blazor's diffing relies on those numbers staying unique and stable across
        /// renders, so new frames need fresh numbers rather than renumbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Guards a render that happens before any component data exists; nothing at all is
            // emitted in that case.
            if (this._componentData == null)
                return;

            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", 1);
            builder.AddComponentParameter(2, "Class", "mud-card-dense");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudStack>(6);
                    header.AddComponentParameter(7, "Row", true);
                    header.AddComponentParameter(8, "Spacing", 1);
                    header.AddComponentParameter(9, "AlignItems", (AlignItems?)AlignItems.Center);
                    header.AddComponentParameter(10, "Justify", (Justify?)Justify.SpaceBetween);
                    header.AddComponentParameter(11, "Class", "flex-grow-1 mb-3");
                    header.AddAttribute(12, "ChildContent", (RenderFragment)(headerRow =>
                    {
                        headerRow.OpenComponent<MudStack>(13);
                        headerRow.AddComponentParameter(14, "Row", true);
                        headerRow.AddComponentParameter(15, "Spacing", 3);
                        headerRow.AddComponentParameter(16, "Class", "align-center");
                        headerRow.AddAttribute(17, "ChildContent", (RenderFragment)(title =>
                        {
                            // The icon frame is emitted only when the component data supplies one,
                            // as the fallback data may not.
                            if (this._componentData.EventIcon != null)
                            {
                                title.OpenComponent<MudIcon>(18);
                                title.AddComponentParameter(19, "Size", Size.Medium);
                                title.AddComponentParameter(20, "Icon", this._componentData.EventIcon);
                                title.CloseComponent();
                            }
                            title.OpenComponent<MudText>(21);
                            title.AddComponentParameter(22, "Typo", Typo.h6);
                            title.AddComponentParameter(23, "Style", "color: white; font-weight: bold;");
                            title.AddAttribute(24, "ChildContent", (RenderFragment)(name => name.AddContent(25, this._componentData.EventName)));
                            title.CloseComponent();
                        }));
                        headerRow.CloseComponent();
                        // Whitespace markup keeps the spacing between the title stack and the
                        // timestamp stack.
                        headerRow.AddMarkupContent(26, "\n            ");

                        // Without Row this stack is vertical, so the two timestamps sit one above
                        // the other, aligned to the right edge by AlignItems.End.
                        headerRow.OpenComponent<MudStack>(27);
                        headerRow.AddComponentParameter(28, "Spacing", 0);
                        headerRow.AddComponentParameter(29, "AlignItems", (AlignItems?)AlignItems.End);
                        headerRow.AddComponentParameter(30, "Justify", (Justify?)Justify.SpaceEvenly);
                        headerRow.AddAttribute(31, "ChildContent", (RenderFragment)(timestamps =>
                        {
                            // Both timestamps render the same Event.Timestamp; only Format differs
                            // (ShortDate here, LongTime below), and tooltips are off for both.
                            timestamps.OpenComponent<InlineTimestamp>(32);
                            timestamps.AddComponentParameter(33, "Timestamp", this.Event.Timestamp);
                            timestamps.AddComponentParameter(34, "DisableHighlight", true);
                            timestamps.AddComponentParameter(35, "DisableUnderline", true);
                            timestamps.AddComponentParameter(36, "Format", TimestampFormat.ShortDate);
                            timestamps.AddComponentParameter(37, "DisablePadding", true);
                            timestamps.AddComponentParameter(38, "EnableTooltip", false);
                            timestamps.CloseComponent();
                            timestamps.AddMarkupContent(39, "\n                ");

                            timestamps.OpenComponent<InlineTimestamp>(40);
                            timestamps.AddComponentParameter(41, "Timestamp", this.Event.Timestamp);
                            timestamps.AddComponentParameter(42, "DisableHighlight", true);
                            timestamps.AddComponentParameter(43, "DisableUnderline", true);
                            timestamps.AddComponentParameter(44, "Format", TimestampFormat.LongTime);
                            timestamps.AddComponentParameter(45, "DisablePadding", true);
                            timestamps.AddComponentParameter(46, "EnableTooltip", false);
                            timestamps.CloseComponent();
                        }));
                        headerRow.CloseComponent();
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();
                card.AddMarkupContent(47, "\n    ");

                card.OpenComponent<MudCardContent>(48);
                card.AddAttribute(49, "ChildContent", (RenderFragment)(content =>
                {
                    // A null ComponentType means no display component is configured for this event
                    // type, so the warning alert is shown instead.
                    if (this._componentData.ComponentType != null)
                    {
                        // DynamicComponent instantiates the type at runtime and hands it the
                        // dictionary from BuildComponentParameters.
                        content.OpenComponent<DynamicComponent>(50);
                        content.AddComponentParameter(51, "Type", this._componentData.ComponentType);
                        content.AddComponentParameter(52, "Parameters", this.BuildComponentParameters());
                        content.CloseComponent();
                    }
                    else
                    {
                        content.OpenComponent<MudAlert>(53);
                        content.AddComponentParameter(54, "Dense", true);
                        content.AddComponentParameter(55, "Severity", Severity.Warning);
                        content.AddAttribute(56, "ChildContent", (RenderFragment)(alert =>
                            alert.AddMarkupContent(57, "\n                This system event type has not been correctly configured for displaying.\n            ")));
                        content.CloseComponent();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
