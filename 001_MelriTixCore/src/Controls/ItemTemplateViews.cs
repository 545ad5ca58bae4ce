using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Builds the view for one item of a templated control (RepeaterView, GridMenu, HorizontalList).
    /// </summary>
    internal static class ItemTemplateViews
    {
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
