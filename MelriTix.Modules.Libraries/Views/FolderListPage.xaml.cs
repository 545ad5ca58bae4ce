/*
 * A XAML page whose code-behind exposes one bindable string collection and notifies bindings when
 * that collection is replaced.
 */
using MelriTix.Modules.Libraries.ViewModels;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FolderListPage : ContentPage
	{
		ObservableCollection<string> _items;
		public ObservableCollection<string> Items
		{
			get => _items;
			set
			{
				// Reassigning the same collection, or null over null, raises no notification.
				if (Equals(_items, value))
					return;
				_items = value;
				// The caller's member name is used, so bindings see "Items" change.
				OnPropertyChanged();
			}
		}

		public FolderListPage()
		{
			InitializeComponent();
		}
	}
}
