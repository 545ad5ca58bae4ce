using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Floating action button. LabelText is the button's text; Command comes from Button. The
    /// image name and the normal, pressed and ripple colours are held for a renderer.
    /// </summary>
    public class FloatingActionButtonView : Button
    {
        public static readonly BindableProperty ImageNameProperty = BindableProperty.Create("ImageName", typeof(string), typeof(FloatingActionButtonView), null);

        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create("LabelText", typeof(string), typeof(FloatingActionButtonView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((FloatingActionButtonView)bindable).Text = (string)newValue);

        public static readonly BindableProperty ColorNormalProperty = BindableProperty.Create("ColorNormal", typeof(Color), typeof(FloatingActionButtonView), Color.Default);

        public static readonly BindableProperty ColorPressedProperty = BindableProperty.Create("ColorPressed", typeof(Color), typeof(FloatingActionButtonView), Color.Default);

        public static readonly BindableProperty ColorRippleProperty = BindableProperty.Create("ColorRipple", typeof(Color), typeof(FloatingActionButtonView), Color.Default);

        public string ImageName
        {
            get => (string)GetValue(ImageNameProperty);
            set => SetValue(ImageNameProperty, value);
        }

        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public Color ColorNormal
        {
            get => (Color)GetValue(ColorNormalProperty);
            set => SetValue(ColorNormalProperty, value);
        }

        public Color ColorPressed
        {
            get => (Color)GetValue(ColorPressedProperty);
            set => SetValue(ColorPressedProperty, value);
        }

        public Color ColorRipple
        {
            get => (Color)GetValue(ColorRippleProperty);
            set => SetValue(ColorRippleProperty, value);
        }
    }
}
