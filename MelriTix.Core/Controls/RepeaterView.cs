using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Stack of views built from ItemTemplate, one per item of ItemsSource, rebuilt when the
    /// source or its contents change. Tapping an item runs ItemClickCommand with the item.
    /// </summary>
    public class RepeaterView<T> : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable<T>), typeof(RepeaterView<T>), null,
            propertyChanged: (bindable, oldValue, newValue) => ((RepeaterView<T>)bindable).OnItemsSourceChanged(oldValue, newValue));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(RepeaterView<T>), null,
            propertyChanged: (bindable, oldValue, newValue) => ((RepeaterView<T>)bindable).Populate());

        public static readonly BindableProperty ItemClickCommandProperty = BindableProperty.Create("ItemClickCommand", typeof(ICommand), typeof(RepeaterView<T>), null);

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(RepeaterView<T>), Color.Default);

        public IEnumerable<T> ItemsSource
        {
            get => (IEnumerable<T>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public ICommand ItemClickCommand
        {
            get => (ICommand)GetValue(ItemClickCommandProperty);
            set => SetValue(ItemClickCommandProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        void OnItemsSourceChanged(object oldValue, object newValue)
        {
            ItemTemplateViews.Follow(oldValue, newValue, OnCollectionChanged);
            Populate();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Populate();

        void Populate()
        {
            Children.Clear();
            foreach (var view in ItemTemplateViews.CreateAll(ItemTemplate, ItemsSource, this, nameof(ItemClickCommand)))
                Children.Add(view);
        }
    }
}
