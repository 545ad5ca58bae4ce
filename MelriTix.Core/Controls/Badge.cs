using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Small count shown over a menu icon; BoxColor is the colour of the box behind the text.
    /// </summary>
    public class Badge : Label
    {
        public static readonly BindableProperty BoxColorProperty = BindableProperty.Create("BoxColor", typeof(Color), typeof(Badge), Color.Red,
            propertyChanged: (bindable, oldValue, newValue) => ((Badge)bindable).BackgroundColor = (Color)newValue);

        public Badge()
        {
            BackgroundColor = BoxColor;
            TextColor = Color.White;
            HorizontalTextAlignment = TextAlignment.Center;
        }

        public Color BoxColor
        {
            get => (Color)GetValue(BoxColorProperty);
            set => SetValue(BoxColorProperty, value);
        }
    }
}
