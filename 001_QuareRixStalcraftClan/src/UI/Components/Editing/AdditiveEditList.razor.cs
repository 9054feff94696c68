/*
 * Edits a collection in place. Each existing value appears as a read-only field with a remove
 * button. While the list is below MaxCount and not read-only, an extra field lets the user type a
 * new value and add it. Typed input goes through TransformValue and CanAddValue, and a duplicate
 * check against Values, to decide whether the add button is enabled. Adding or removing changes
 * the same Values instance and then raises ValuesChanged with it, while the new field's text is
 * mirrored both ways through NewValue and NewValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Editing
{
    public class AdditiveEditList<T> : ComponentBase
    {
        /// <summary>
        /// Validity of the new-field input. It is recomputed on every edit and on every add click,
        /// and IsAddButtonEnabled reads it on the next render.
        /// </summary>
        private bool _isNewValueValid = false;
        /// <summary>
        /// The new field's text as the user typed it. It can differ from _transformedValue by
        /// whatever TransformValue changes, such as surrounding spaces under the default.
        /// </summary>
        private T _newValue = default;
        private T _transformedValue = default;

        /// <summary>
        /// Set by the reference capture during render. It stays null while the new field is hidden.
        /// </summary>
        private TextFieldWithButton<T> _newValueField = null;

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
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "d-flex flex-column additive-list");

            foreach (var item in Values)
            {
                __builder.OpenComponent<TextFieldWithButton<T>>(2);
                __builder.AddComponentParameter(3, "xs", 12);
                __builder.AddComponentParameter(4, "Class", ExistingFieldClass);
                __builder.AddComponentParameter(5, "Value", item);
                // Existing rows never accept typing; ReadOnly only disables their remove buttons.
                __builder.AddComponentParameter(6, "Clearable", false);
                __builder.AddComponentParameter(7, "FieldReadOnly", true);
                __builder.AddComponentParameter(8, "Variant", Variant.Text);
                __builder.AddComponentParameter(9, "Label", ExistingFieldLabel);
                __builder.AddComponentParameter(10, "ButtonIcon", ExistingFieldButtonIcon);
                __builder.AddComponentParameter(11, "ButtonColor", ExistingFieldButtonColor);
                __builder.AddComponentParameter(12, "ButtonDisabled", ReadOnly);
                // Each row's callback captures its own item, so a click removes that row's value.
                __builder.AddComponentParameter(13, "OnButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => OnRemoveItemClickedAsync(item)));
                // Keying by the item lets the renderer match rows to values; with AllowDuplicates,
                // equal items would give equal keys, so no key is set then.
                if (!AllowDuplicates)
                    __builder.SetKey(item);
                __builder.CloseComponent();
            }

            if (ShouldShowNewItemField)
            {
                __builder.OpenComponent<TextFieldWithButton<T>>(14);
                __builder.AddComponentParameter(15, "xs", 12);
                __builder.AddComponentParameter(16, "Class", NewFieldClass);
                __builder.AddComponentParameter(17, "Label", NewFieldLabel);
                __builder.AddComponentParameter(18, "Value", _newValue);
                __builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<T>(this, OnNewValueChangedAsync));
                __builder.AddComponentParameter(20, "Clearable", true);
                __builder.AddComponentParameter(21, "FieldReadOnly", ReadOnly);
                __builder.AddComponentParameter(22, "Variant", Variant.Filled);
                __builder.AddComponentParameter(23, "DebounceInterval", DebounceInterval);
                __builder.AddComponentParameter(24, "Validation", Validation);
                __builder.AddComponentParameter(25, "MaxLength", MaxLength);
                __builder.AddComponentParameter(26, "Immediate", Immediate);
                __builder.AddComponentParameter(27, "ButtonIcon", NewFieldButtonIcon);
                __builder.AddComponentParameter(28, "ButtonColor", NewFieldButtonColor);
                // Reads the state left by the last edit or add, so the button follows the most
                // recent input and not the raw NewValue from the parent.
                __builder.AddComponentParameter(29, "ButtonDisabled", !IsAddButtonEnabled);
                __builder.AddComponentParameter(30, "OnButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => OnAddItemClickedAsync(_newValue)));
                __builder.AddComponentReferenceCapture(31, (__value) => {
                    _newValueField = (TextFieldWithButton<T>)__value;
                });
                __builder.CloseComponent();
            }

            __builder.CloseElement();
        }

        #region Parameters
        #region Required
        [Parameter]
        public ICollection<T> Values
        {
            get;
            set;
        }

        [Parameter]
        public EventCallback<ICollection<T>> ValuesChanged
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// The normalized value is what gets validated, checked for duplicates and stored. By
        /// default only strings are changed.
        /// </summary>
        [Parameter]
        public Func<T, T> TransformValue
        {
            get;
            init;
        } = (value) => DefaultTransformValue(value);

        [Parameter]
        public Func<T, bool> CanAddValue
        {
            get;
            init;
        } = (value) => DefaultCanAddValue(value);

        [Parameter]
        public bool ReadOnly
        {
            get;
            set;
        }

        [Parameter]
        public int MaxCount
        {
            get;
            set;
        } = int.MaxValue;

        [Parameter]
        public bool ValidateOnStart
        {
            get;
            set;
        } = true;

        [Parameter]
        public bool AllowDuplicates
        {
            get;
            set;
        } = false;

        [Parameter]
        public int MaxLength
        {
            get;
            set;
        } = int.MaxValue;

        [Parameter]
        public object Validation
        {
            get;
            set;
        } = null;

        [Parameter]
        public double DebounceInterval
        {
            get;
            set;
        }

        [Parameter]
        public bool Immediate
        {
            get;
            set;
        } = false;

        [Parameter]
        public string ExistingFieldClass
        {
            get;
            set;
        }

        [Parameter]
        public string ExistingFieldLabel
        {
            get;
            set;
        }

        [Parameter]
        public string ExistingFieldButtonIcon
        {
            get;
            set;
        } = Icons.Material.Filled.Remove;

        [Parameter]
        public Color ExistingFieldButtonColor
        {
            get;
            set;
        } = Color.Error;

        [Parameter]
        public string NewFieldClass
        {
            get;
            set;
        }

        /// <summary>
        /// When Values is null, the lifted comparison is false and no new field appears. With
        /// MaxCount 3 the field shows at two values and hides at three.
        /// </summary>
        private bool ShouldShowNewItemField
            => !ReadOnly && Values?.Count < MaxCount;

        [Parameter]
        public string NewFieldLabel
        {
            get;
            set;
        } = "Add new";

        [Parameter]
        public string NewFieldButtonIcon
        {
            get;
            set;
        } = Icons.Material.Filled.Add;

        [Parameter]
        public Color NewFieldButtonColor
        {
            get;
            set;
        } = Color.Success;

        [Parameter]
        public bool NewFieldButtonEnabled
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Compares the transformed value, so under the default trim " abc" counts as a duplicate
        /// of an existing "abc".
        /// </summary>
        private bool IsDisallowedDuplicate
            => !AllowDuplicates && (Values?.Contains(_transformedValue) ?? false);

        /// <summary>
        /// All four conditions must hold. For example, an empty string fails DefaultCanAddValue and
        /// disables the button on its own.
        /// </summary>
        private bool IsAddButtonEnabled
            => NewFieldButtonEnabled && !ReadOnly && _isNewValueValid && !IsDisallowedDuplicate;

        [Parameter]
        public T NewValue
        {
            get;
            set;
        }

        [Parameter]
        public EventCallback<T> NewValueChanged
        {
            get;
            init;
        }
        #endregion

        protected override void OnParametersSet()
        {
            // The parent's NewValue replaces the local text only when the two differ.
            if (!EqualityComparer<T>.Default.Equals(_newValue, NewValue))
                _newValue = NewValue;
            base.OnParametersSet();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The field reference exists only after a render, and only if the new field was shown.
            // So this validation runs once, and it is skipped for read-only or full lists.
            if (firstRender && ValidateOnStart && _newValueField != null)
                await _newValueField.Validate();
            await base.OnAfterRenderAsync(firstRender);
        }

        protected static T DefaultTransformValue(T value)
        {
            // A string is trimmed and passed back through T's type converter, so for T = string "
            // abc " becomes "abc". Values that are not strings pass through unchanged.
            if (value is string str)
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(str?.Trim());
            return value;
        }

        protected static bool DefaultCanAddValue(T value)
        {
            // Empty or whitespace-only strings are rejected.
            if (value is string str)
                return !String.IsNullOrWhiteSpace(str);
            // non null
            return value != null;
        }

        private Task OnNewValueChangedAsync(T value)
        {
            // The transformed form and its validity feed the button state. The untransformed text
            // is kept in _newValue and is also what the parent receives.
            _transformedValue = TransformValue(value);
            _isNewValueValid = CanAddValue(_transformedValue);
            _newValue = value;
            return NewValueChanged.InvokeAsync(value);
        }

        private async Task OnAddItemClickedAsync(T value)
        {
            // The transform and validity check are redone from the clicked value instead of
            // relying on the last change event, and the field is set to the transformed form.
            value = TransformValue(value);
            _transformedValue = value;
            _newValue = value;
            _isNewValueValid = CanAddValue(value);

            if (!_isNewValueValid)
                return;
            // A disallowed duplicate clears the field and returns without touching Values or
            // raising ValuesChanged.
            if (IsDisallowedDuplicate)
            {
                await ClearNewValueFieldAsync();
                return;
            }

            // At the limit nothing is added, and the field keeps its text.
            if (Values.Count >= MaxCount)
                return;
            Values ??= new List<T>(Math.Min(MaxCount, 16));
            // Values is changed in place, and that same instance is passed to ValuesChanged, so
            // the parent's collection already holds the new item when the event arrives.
            Values.Add(_transformedValue);
            await ClearNewValueFieldAsync();
            await ValuesChanged.InvokeAsync(Values);
        }

        private Task OnRemoveItemClickedAsync(T value)
        {
            // Removes one element equal to value. With duplicates allowed and two equal items,
            // only one is removed; for a List<T>, that is the first.
            Values.Remove(value);
            return ValuesChanged.InvokeAsync(Values);
        }

        private Task ClearNewValueFieldAsync()
        {
            // Both copies go back to default, and the parent is told through NewValueChanged so a
            // bound NewValue clears too. _isNewValueValid keeps its last value.
            _transformedValue = default;
            _newValue = default;
            return NewValueChanged.InvokeAsync(_newValue);
        }
    }
}
