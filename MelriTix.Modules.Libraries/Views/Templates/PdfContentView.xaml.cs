/*
 * A list cell whose layout is declared in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views.Templates
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfContentView : ViewCell
    {
 public PdfContentView ()
 {
  // Loads the child views defined in the XAML.
  InitializeComponent ();
 }
    }
}
