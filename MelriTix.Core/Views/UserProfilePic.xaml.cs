/*
 * Shows the user's profile picture and refreshes it whenever the binding context changes. A
 * context that is not a BindableBase clears the image.
 */
using Prism.Mvvm;
using MelriTix.Core.Settings;
using System;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Crashes;
using System.Net.Http;
using MelriTix.Core.Extensions;

namespace MelriTix.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePic : ContentView
    {
        public UserProfilePic()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the XAML-named image control so other code can reach it.
        /// </summary>
        public CachedImage Image => myProfilePic;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as BindableBase;
            if (vm == null)
            {
                Image.Source = null;
                return;
            }

            try
            {               
                // The context's data is not read; the URL comes from the saved user info, and an
                // empty URL selects the bundled placeholder.
                myProfilePic.Source = !string.IsNullOrEmpty(SheshaSettings.GetUserInfo().ImageId.ToImageUrl()) ? SheshaSettings.GetUserInfo().ImageId.ToImageUrl() : "iconprofileholder.png";
            }
            catch (Exception ex)
            {
                // Any failure while reading user info falls back to the placeholder and reports
                // the error to App Center.
                myProfilePic.Source = "iconprofileholder.png";
                Crashes.TrackError(ex);
            }

        }
    }
}
