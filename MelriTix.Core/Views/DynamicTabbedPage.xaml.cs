/*
 * Code-behind for a tabbed page whose content comes only from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Core.Views
{
    public partial class DynamicTabbedPage : TabbedPage
    {
        public DynamicTabbedPage()
        {
            InitializeComponent();
        }
    }
}
