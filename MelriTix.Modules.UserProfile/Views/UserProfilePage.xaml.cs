/*
 * Code-behind for UserProfilePage. Any exception from InitializeComponent is reported to App
 * Center Crashes and swallowed, so construction still completes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
namespace MelriTix.Modules.UserProfile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePage : ContentPage
    {

        public UserProfilePage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
  
        }
    }
}
