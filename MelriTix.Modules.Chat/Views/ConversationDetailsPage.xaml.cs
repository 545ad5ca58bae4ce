/*
 * A content page that loads its views from XAML.
 */
using Xamarin.Forms;
using System;
using MelriTix.Core.Extensions;
using Prism.Commands;
using Prism.Events;
using Prism.Logging;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;

namespace MelriTix.Modules.Chat.Views
{
    public partial class ConversationDetailsPage : ContentPage
    {
        public ConversationDetailsPage()
        {
            try
            {
                // A loading exception goes to the Print extension and is not rethrown, so the page
                // is still constructed.
                InitializeComponent();
            }
            catch (Exception e) { e.Print(); }

        }
    }
}
