/*
 * Navigation page titled "Home" that records each push and pop as an App Center Analytics event
 * named Navigated. The event carries one property: its key is the top page's title and its value
 * names the page navigated to or from. A popped page that implements IDisposeablePage has Destroy
 * called on it, and each push or pop ends with a forced garbage collection.
 */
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
            Popped += LorverelAppNavigationPage_Popped;
            Pushed += LorverelAppNavigationPage_Pushed;
            Title = "Home";
            Init();
        }

        private void LorverelAppNavigationPage_Pushed(object sender, NavigationEventArgs e)
        {
            Dictionary<string, string> eventProperties = new Dictionary<string, string>();
            // The key is the title of the page now on top, empty when it has none.
            eventProperties.Add(CurrentPage.Title ?? string.Empty, "Navigated to :" + e.Page.Title);
            Analytics.TrackEvent("Navigated", eventProperties);
            GC.Collect();
        }
        void Init()
        {         
             
        }
        void LorverelAppNavigationPage_Popped(object sender, NavigationEventArgs e)
        {
            Dictionary<string, string> eventProperties = new Dictionary<string, string>();
            // On a pop, CurrentPage is the page returned to and e.Page is the one just removed.
            eventProperties.Add(CurrentPage.Title ?? string.Empty, "Navigated from :" + e.Page.Title);
            Analytics.TrackEvent("Navigated", eventProperties);
            if (e.Page is IDisposeablePage item)
                item.Destroy();
            GC.Collect();
        }

    }
}
