/*
 * Shows a five-star rating popup, hands the chosen rating to the bound RatingPageViewModel on
 * submit, then navigates back. The comment is passed back as the "comment" navigation parameter
 * only after a successful submit.
 */
using System;
using MelriTix.Modules.Facilities.Converters;
using MelriTix.Modules.Facilities.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Animations;
using MelriTix.Core.Converters;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Pages;
using Prism.Navigation;

namespace MelriTix.Modules.Facilities.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingPage : PopupPage
    {

        public RatingPage()
        {
            InitializeComponent();

            // A fresh GUID gives this instance's stars a group name that no other page instance
            // shares.
            var groupName = Guid.NewGuid().ToString();
            starOne.GroupName = groupName;
            starTwo.GroupName = groupName;
            starThree.GroupName = groupName;
            starFour.GroupName = groupName;
            starFive.GroupName = groupName;
            Opacity = 0.5;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Once the binding context is set, tapping outside the popup closes it.
            CloseWhenBackgroundIsClicked = true;
        }

        private async void SubmitToolbarItem_Clicked(object sender, EventArgs e)
        {
            RatingPageViewModel vm = BindingContext as RatingPageViewModel;
            // The rating is read from starFive, and Value throws if Rating holds no value.
            await vm.OnSubmitCommand(starFive.Rating.Value);

            NavigationParameters parameters = new NavigationParameters();

            // On failure, the previous page receives empty parameters.
            if (vm.HasSuccessfullySubmitedRating)
            {
                parameters.Add("comment", vm.Comment);
            }
          await vm.NavigationService.GoBackAsync(parameters);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }
    }
}
