/*
 * A Label with a bindable IsUnderlined flag, false by default; nothing in this class draws an
 * underline from it.
 */
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    public class CustomLabel : Label
    {
        public CustomLabel() : base()
        {

        }

        /// <summary>
        /// The binding is OneWay and there are no changing or changed callbacks, so the control
        /// itself does nothing when the flag flips.
        /// </summary>
        public static readonly BindableProperty IsUnderlinedProperty = BindableProperty.Create(propertyName: "IsUnderlined",
                                                                                              returnType: typeof(bool),
                                                                                              declaringType: typeof(CustomLabel),
                                                                                              defaultValue: false,
                                                                                              defaultBindingMode: BindingMode.OneWay,
                                                                                              propertyChanging: null,
                                                                                              propertyChanged: null);
        public bool IsUnderlined
        {
            get => (bool)GetValue(IsUnderlinedProperty);
            set
            {
                // A repeated value returns early, which skips both the store and the explicit
                // change notification.
                if (IsUnderlined == value)
                    return;
                SetValue(IsUnderlinedProperty, value);
                OnPropertyChanged(nameof(IsUnderlined));
            }
        }
    }
}
