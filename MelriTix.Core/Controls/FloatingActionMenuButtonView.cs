using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Floating menu holding its action buttons (Buttons), stacked above one another. The image
    /// name and colours are held for a renderer.
    /// </summary>
    public class FloatingActionMenuButtonView : StackLayout
    {
        public static readonly BindableProperty ImageNameProperty = BindableProperty.Create("ImageName", typeof(string), typeof(FloatingActionMenuButtonView), null);

        public static readonly BindableProperty ColorNormalProperty = BindableProperty.Create("ColorNormal", typeof(Color), typeof(FloatingActionMenuButtonView), Color.Default);

        public static readonly BindableProperty ColorPressedProperty = BindableProperty.Create("ColorPressed", typeof(Color), typeof(FloatingActionMenuButtonView), Color.Default);

        public static readonly BindableProperty ColorRippleProperty = BindableProperty.Create("ColorRipple", typeof(Color), typeof(FloatingActionMenuButtonView), Color.Default);

        public FloatingActionMenuButtonView()
        {
            var buttons = new ObservableCollection<FloatingActionButtonView>();
            buttons.CollectionChanged += OnButtonsChanged;
            Buttons = buttons;
        }

        /// <summary>
        /// The menu's buttons; each one added here is shown in the menu.
        /// </summary>
        public IList<FloatingActionButtonView> Buttons { get; }

        public string ImageName
        {
            get => (string)GetValue(ImageNameProperty);
            set => SetValue(ImageNameProperty, value);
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

        void OnButtonsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Children.Clear();
            foreach (var button in Buttons)
                Children.Add(button);
        }
    }
}
