using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Inbox.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
	public partial class InboxPage : ContentPage
	{
		/// <summary>
		/// Any exception from building the XAML is swallowed, leaving the page without its content.
		/// </summary>
		public InboxPage ()
		{
            try
            {
                
				InitializeComponent ();
            }
            catch (System.Exception)
            {

               
            }
			
		}
	}
}
