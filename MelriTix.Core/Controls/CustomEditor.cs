/*
 * An Editor that carries a border colour, width and corner radius as bindable properties,
 * defaulting to gray, 2 and 0, plus a free-form display-mode string. Nothing in this class reads
 * these values; it only stores them and reports changes.
 */
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
	public class CustomEditor : Editor
	{
        public CustomEditor()
        {
        }

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(CustomEditor),Color.Gray);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set
            {
                // An equal value returns early, so a no-op assignment causes neither a store nor a
                // change notification.
                if (BorderColor == value)
                    return;
                SetValue(BorderColorProperty, value);
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        /// <summary>
        /// Width is an int with a default of 2; no range is checked, so zero or negative values are
        /// stored as given.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create("BorderWidth", typeof(int), typeof(CustomEditor), 2);

        public int BorderWidth
        {
            get => (int)GetValue(BorderWidthProperty);
            set
            {
                if (BorderWidth == value)
                    return;
                SetValue(BorderWidthProperty, value);
                OnPropertyChanged(nameof(BorderWidth));
            }
        }

        /// <summary>
        /// Radius is an int with a default of 0; like the width, it has no range check.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create("BorderRadius", typeof(int), typeof(CustomEditor), 0);

        public int BorderRadius
        {
            get => (int)GetValue(BorderRadiusProperty);
            set
            {
                if (BorderRadius == value)
                    return;
                SetValue(BorderRadiusProperty, value);
                OnPropertyChanged(nameof(BorderRadius));
            }
        }

        /// <summary>
        /// How the field is presented (e.g. "TextBoxOnly"); only stored, like the border values.
        /// </summary>
        public static readonly BindableProperty FieldDisplayModeProperty = BindableProperty.Create("FieldDisplayMode", typeof(string), typeof(CustomEditor), null);

        /// <summary>
        /// Unlike the three border properties, this setter writes straight through SetValue, with
        /// no equality check and no extra OnPropertyChanged call.
        /// </summary>
        public string FieldDisplayMode
        {
            get => (string)GetValue(FieldDisplayModeProperty);
            set => SetValue(FieldDisplayModeProperty, value);
        }
    }
}
