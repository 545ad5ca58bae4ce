using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Grid of menu buttons built from ItemTemplate, one per item of ItemsSource, filling rows of
    /// MaxMenuColumns from the left. Tapping a button runs ItemTappedCommand with its item.
    /// </summary>
    public class GridMenu : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(GridMenu), null,
            propertyChanged: (bindable, oldValue, newValue) => ((GridMenu)bindable).OnItemsSourceChanged(oldValue, newValue));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(GridMenu), null,
            propertyChanged: (bindable, oldValue, newValue) => ((GridMenu)bindable).Populate());

        public static readonly BindableProperty ItemTappedCommandProperty = BindableProperty.Create("ItemTappedCommand", typeof(ICommand), typeof(GridMenu), null);

        public static readonly BindableProperty MaxMenuColumnsProperty = BindableProperty.Create("MaxMenuColumns", typeof(int), typeof(GridMenu), 3,
            propertyChanged: (bindable, oldValue, newValue) => ((GridMenu)bindable).Populate());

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

        public ICommand ItemTappedCommand
        {
            get => (ICommand)GetValue(ItemTappedCommandProperty);
            set => SetValue(ItemTappedCommandProperty, value);
        }

        public int MaxMenuColumns
        {
            get => (int)GetValue(MaxMenuColumnsProperty);
            set => SetValue(MaxMenuColumnsProperty, value);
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
            ColumnDefinitions.Clear();
            var columns = MaxMenuColumns > 0 ? MaxMenuColumns : 1;
            for (var column = 0; column < columns; column++)
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var index = 0;
            foreach (var view in ItemTemplateViews.CreateAll(ItemTemplate, ItemsSource, this, nameof(ItemTappedCommand)))
            {
                Children.Add(view, index % columns, index / columns);
                index++;
            }
        }
    }
}
