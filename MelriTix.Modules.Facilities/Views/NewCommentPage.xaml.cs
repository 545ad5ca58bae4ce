/*
 * Focuses the comment editor each time the page appears; Destroy clears its binding context and
 * content, then forces a garbage collection.
 */
using System;
using MelriTix.Core.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Facilities.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewCommentPage : ContentPage, IDisposeablePage
    {
        public NewCommentPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            CommentEditor.Focus();
        }

        public void Destroy()
        {
            BindingContext = null;
            Content = null;

            GC.Collect();
        }
    }
}
