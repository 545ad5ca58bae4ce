using System.Windows.Input;
using Xamarin.Forms;

namespace MelriTix.Core.Behaviors
{
    /// <summary>
    /// Attached Command for a ListView: tapping a row executes the command with the row's item.
    /// </summary>
    public static class ListViewAttachedBehavior
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(ListViewAttachedBehavior), null,
            propertyChanged: OnCommandChanged);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        static void OnCommandChanged(BindableObject view, object oldValue, object newValue)
        {
            if (!(view is ListView listView))
                return;

            listView.ItemTapped -= OnItemTapped;
            if (newValue != null)
                listView.ItemTapped += OnItemTapped;
        }

        static void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var command = GetCommand((BindableObject)sender);
            if (command != null && command.CanExecute(e.Item))
                command.Execute(e.Item);
        }
    }
}
