using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Label showing one icon glyph given through Icon (see Resources.MaterialIcons).
    /// </summary>
    public class IconView : Label
    {
        public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(string), typeof(IconView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((IconView)bindable).Text = (string)newValue);

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }
    }
}
