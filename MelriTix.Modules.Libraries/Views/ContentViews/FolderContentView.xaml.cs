/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelriTix.Core.Controls;
using MelriTix.Core.Behaviors;

namespace MelriTix.Modules.Libraries.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FolderContentView : ContentView
    {
        public FolderContentView()
        {
            // Builds the XAML element tree; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
