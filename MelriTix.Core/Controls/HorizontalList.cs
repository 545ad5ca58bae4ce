using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Row of views built from ItemTemplate, one per item of ItemsSource in its own column, rebuilt
    /// when the source or its contents change. The item views carry their own tap handling; SelectedItem and
    /// SelectedCommand are held for the bound view model.
    /// </summary>
    public class HorizontalList : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(HorizontalList), null,
            propertyChanged: (bindable, oldValue, newValue) => ((HorizontalList)bindable).OnItemsSourceChanged(oldValue, newValue));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(HorizontalList), null,
            propertyChanged: (bindable, oldValue, newValue) => ((HorizontalList)bindable).Populate());

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(HorizontalList), null, BindingMode.TwoWay);

        public static readonly BindableProperty SelectedCommandProperty = BindableProperty.Create("SelectedCommand", typeof(ICommand), typeof(HorizontalList), null);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ICommand SelectedCommand
        {
            get => (ICommand)GetValue(SelectedCommandProperty);
            set => SetValue(SelectedCommandProperty, value);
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
            var column = 0;
            foreach (var view in ItemTemplateViews.CreateAll(ItemTemplate, ItemsSource, this))
                Children.Add(view, column++, 0);
        }
    }
}
