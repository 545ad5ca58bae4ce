/*
 * XAML code-behind for a Xamarin.Forms ContentView cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Facilities.Views.Cells
{
    public partial class FacilitiesViewCell : ContentView
    {
        public FacilitiesViewCell()
        {
            // Loads the XAML layout; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
