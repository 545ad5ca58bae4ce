using MelriTix.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Inbox.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
	public partial class InboxPage : ContentPage
	{
		/// <summary>
		/// Any exception from building the XAML is printed, and the page is left without its content.
		/// </summary>
		public InboxPage ()
		{
            try
            {
                
				InitializeComponent ();
            }
            catch (System.Exception e)
            {
                e.Print();
            }
			
		}
	}
}
