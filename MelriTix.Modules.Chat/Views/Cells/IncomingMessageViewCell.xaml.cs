/*
 * A ViewCell whose views are declared in its XAML, which the XamlCompilation attribute compiles at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelriTix.Core.Extensions;
using Prism.Commands;
using Prism.Events;
using Prism.Logging;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;

namespace MelriTix.Modules.Chat.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomingMessageViewCell : ViewCell
    {
        public IncomingMessageViewCell()
        {
            // Builds the cell's views from that XAML.
            InitializeComponent();
        }
    }
}
