/*
 * Code-behind for the master-detail shell. Each time the menu pane opens or closes, it calls
 * ReloadMasterDetail on the binding context when that is a LorverelAppMasterDetailPageViewModel.
 */
using System;
using System.Linq;
using Prism.Behaviors;
using Prism.Navigation;
using MelriTix.Modules.Home.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Home.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class LorverelAppMasterDetailPage : IMasterDetailPageOptions
    {
        public LorverelAppMasterDetailPage()
        {
            InitializeComponent();
            IsPresentedChanged += LorverelAppMasterDetailPage_IsPresentedChanged;
        }

        void LorverelAppMasterDetailPage_IsPresentedChanged(object sender, EventArgs e)
        {
            if (BindingContext is LorverelAppMasterDetailPageViewModel viewModel) viewModel.ReloadMasterDetail();
        }

        /// <summary>
        /// On phones the pane closes after navigation; every other idiom keeps it shown.
        /// </summary>
        public bool IsPresentedAfterNavigation => Device.Idiom != TargetIdiom.Phone;
    }
}
