using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Builds the views for the items of a templated control (RepeaterView, GridMenu, HorizontalList).
    /// </summary>
    internal static class ItemTemplateViews
    {
        /// <summary>
        /// Moves the control's collection handler from the old items source to the new one (for
        /// sources that report their changes).
        /// </summary>
        internal static void Follow(object oldValue, object newValue, NotifyCollectionChangedEventHandler onCollectionChanged)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= onCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += onCollectionChanged;
        }

        /// <summary>
        /// The views for the items of the source, built in turn (none for a null source); an item
        /// without a view is skipped. With a command property name each view is tappable (AddTap).
        /// </summary>
        internal static IEnumerable<View> CreateAll(DataTemplate template, IEnumerable items, BindableObject container, string commandPropertyName = null)
        {
            if (items == null)
                yield break;

            foreach (var item in items)
            {
                var view = Create(template, item, container);
                if (view == null)
                    continue;
                if (commandPropertyName != null)
                    AddTap(view, item, container, commandPropertyName);
                yield return view;
            }
        }

        /// <summary>
        /// Creates the template's content bound to the item. A ViewCell template gives its View; a
        /// selector picks the template for the item first. No template gives null.
        /// </summary>
        internal static View Create(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, container);

            var content = template?.CreateContent();
            var view = content as View;
            if (content is ViewCell cell)
            {
                view = cell.View;
                cell.View = null;
            }

            if (view != null)
                view.BindingContext = item;
            return view;
        }

        /// <summary>
        /// Lets the view be tapped: the tap runs the container's command (read at tap time through
        /// a binding) with the item.
        /// </summary>
        internal static void AddTap(View view, object item, BindableObject container, string commandPropertyName)
        {
            var tap = new TapGestureRecognizer { CommandParameter = item };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPropertyName, source: container));
            view.GestureRecognizers.Add(tap);
        }
    }
}
