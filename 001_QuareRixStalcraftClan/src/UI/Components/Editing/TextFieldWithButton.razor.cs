/*
 * Lays out a text field and an icon button side by side inside a grid item, as a single row. Field
 * settings such as the value, validation, length limit and debounce are passed straight to a
 * MudTextField. Value changes and button clicks are relayed unchanged to the ValueChanged and
 * OnButtonClick callbacks. The field is captured by reference, so a parent can trigger its
 * validation through Validate once a render has happened.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Utilities;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Editing
{
    public class TextFieldWithButton<T> : ComponentBase
    {
        /// <summary>
        /// Captured during render, so it is null until the first render has run.
        /// </summary>
        private MudTextField<T> _field;

        [Inject]
        private IUserContext UserContext
        {
            get;
            set;
        }

        [Inject]
        private IRenderLocation RenderLocation
        {
            get;
            set;
        }

        [Inject]
        private ICdnUrlResolver CdnUrlResolver
        {
            get;
            set;
        }

        [Inject]
        private ITypedAuthorizationService AuthService
        {
            get;
            set;
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudItem>(0);
            // xs defaults to 12, the full width of a MudBlazor grid row.
            __builder.AddComponentParameter(1, "xs", xs);
            __builder.AddComponentParameter(2, "Class", GetClass());
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<MudTextField<T>>(4);
                // Value is passed down but never assigned in this component. Edits are only
                // relayed through ValueChanged, so the parent decides what the next Value is.
                __builder2.AddComponentParameter(5, "Value", Value);
                __builder2.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<T>(this, OnValueChangedAsync));
                __builder2.AddComponentParameter(7, "Clearable", Clearable);
                __builder2.AddComponentParameter(8, "Immediate", Immediate);
                __builder2.AddComponentParameter(9, "DebounceInterval", DebounceInterval);
                __builder2.AddComponentParameter(10, "ReadOnly", FieldReadOnly);
                __builder2.AddComponentParameter(11, "Variant", Variant);
                __builder2.AddComponentParameter(12, "Margin", Margin.Dense);
                // flex-grow-1 lets the field take the width left over beside the button.
                __builder2.AddComponentParameter(13, "Class", "flex-grow-1");
                __builder2.AddComponentParameter(14, "Label", Label);
                __builder2.AddComponentParameter(15, "Validation", Validation);
                __builder2.AddComponentParameter(16, "MaxLength", MaxLength);
                __builder2.AddComponentReferenceCapture(17, (__value) => {
                    _field = (MudTextField<T>)__value;
                });
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(18, "\n    ");
                __builder2.OpenComponent<MudIconButton>(19);
                __builder2.AddComponentParameter(20, "Class", "align-self-first-baseline");
                __builder2.AddComponentParameter(21, "Icon", ButtonIcon);
                __builder2.AddComponentParameter(22, "Color", ButtonColor);
                // ButtonDisabled affects only the button. Whether the field can be edited is set
                // separately by FieldReadOnly.
                __builder2.AddComponentParameter(23, "Disabled", ButtonDisabled);
                __builder2.AddComponentParameter(24, "Size", Size.Medium);
                __builder2.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnButtonClickedAsync));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        #region Parameters
        [Parameter]
        public int xs
        {
            get;
            init;
        } = 12;

        [Parameter]
        public string Class
        {
            get;
            init;
        }

        [Parameter]
        public T Value
        {
            get;
            set;
        }

        [Parameter]
        public EventCallback<T> ValueChanged
        {
            get;
            init;
        }

        [Parameter]
        public bool Clearable
        {
            get;
            init;
        }

        [Parameter]
        public bool FieldReadOnly
        {
            get;
            init;
        }

        [Parameter]
        public Variant Variant
        {
            get;
            init;
        } = Variant.Filled;

        [Parameter]
        public double DebounceInterval
        {
            get;
            init;
        }

        [Parameter]
        public bool Immediate
        {
            get;
            init;
        }

        [Parameter]
        public string Label
        {
            get;
            init;
        }

        [Parameter]
        public object Validation
        {
            get;
            init;
        }

        /// <summary>
        /// The default of int.MaxValue puts no practical limit on input length.
        /// </summary>
        [Parameter]
        public int MaxLength
        {
            get;
            init;
        } = int.MaxValue;

        [Parameter, EditorRequired]
        public string ButtonIcon
        {
            get;
            init;
        }

        [Parameter]
        public Color ButtonColor
        {
            get;
            init;
        }

        [Parameter]
        public bool ButtonDisabled
        {
            get;
            init;
        }

        [Parameter]
        public EventCallback<MouseEventArgs> OnButtonClick
        {
            get;
            init;
        }
        #endregion

        private string GetClass()
        {
            // The fixed layout classes come first and the caller's Class is appended. For example,
            // Class "mt-2" yields "d-flex flex-row align-center additive-list-item mt-2".
            CssBuilder builder = new CssBuilder("d-flex flex-row align-center additive-list-item");
            builder = builder.AddClass(Class);
            return builder.Build();
        }

        /// <summary>
        /// Forwards to the captured field's Validate. The reference is set only after a render,
        /// which is why AdditiveEditList calls this from its OnAfterRenderAsync.
        /// </summary>
        public Task Validate()
            => _field?.Validate();

        /// <summary>
        /// Passes the new value through unchanged; any transformation or state change is left to
        /// the parent's callback.
        /// </summary>
        private Task OnValueChangedAsync(T value)
            => ValueChanged.InvokeAsync(value);

        /// <summary>
        /// The click arguments are handed on as-is, so the parent's handler decides what the button
        /// does.
        /// </summary>
        private Task OnButtonClickedAsync(MouseEventArgs e)
            => OnButtonClick.InvokeAsync(e);
    }
}
