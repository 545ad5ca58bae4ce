/*
 * Code-behind for VerificationCodePage. An exception from InitializeComponent is caught and
 * rethrown with throw e, so the reported stack trace starts in this constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;

namespace MelriTix.Modules.UserProfile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerificationCodePage : ContentPage
    {
        public VerificationCodePage()
        {


            try
            {
				InitializeComponent();

            }
            catch (Exception e)
            {
                throw e;
            }

			
        }
    }
}
