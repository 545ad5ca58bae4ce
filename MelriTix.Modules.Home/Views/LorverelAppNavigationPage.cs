using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using MelriTix.Core.Services;
using Xamarin.Forms;

namespace MelriTix.Modules.Home.Views
{
    public class LorverelAppNavigationPage : NavigationPage
    {
        public LorverelAppNavigationPage()
        {
            Popped += ReporterNavigationPage_Popped;
            Pushed += EmployeeAppNavigationPage_Pushed;
            Title = "Home";
            Init();
        }

        private void EmployeeAppNavigationPage_Pushed(object sender, NavigationEventArgs e)
        {
            Dictionary<string, string> homepageAnanlytics = new Dictionary<string, string>();
            // The key is the title of the page now on top, empty when it has none.
            homepageAnanlytics.Add(CurrentPage.Title ?? string.Empty, "Navigated to :" + e.Page.Title);
            Analytics.TrackEvent("Navigated", homepageAnanlytics);
            // A full collection runs after every push and pop, which blocks the UI thread for its
            // duration.
            GC.Collect();
        }
        void Init()
        {         
             
        }
        void ReporterNavigationPage_Popped(object sender, NavigationEventArgs e)
        {
            Dictionary<string, string> homepageAnanlytics = new Dictionary<string, string>();
            homepageAnanlytics.Add(CurrentPage.Title ?? string.Empty, "Navigated from :" + e.Page.Title);
            Analytics.TrackEvent("Navigated", homepageAnanlytics);
            // Pages that hold resources release them here, once they are off the stack; pages
            // without the interface are left to the collector.
            if (e.Page is IDisposeablePage item)
                item.Destroy();
            GC.Collect();
        }

    }
}
