/*
 * Builds the page from XAML, then sets up its comment and share controls by platform. On Android
 * the in-page comment button is shown; on iOS a comment toolbar item is added instead. Every
 * platform gets a share toolbar item.
 */
using MelriTix.Core.Controls;
using MelriTix.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views
{
    /// <summary>
    /// Detailed view details of a libary image
    /// </summary>
    public partial class GalleryImageDetailedPage : ContentPage
    {
        public GalleryImageDetailedPage()
        {
            InitializeComponent();
            // Clearing here also drops any toolbar items declared in the XAML, so only the ones
            // added below remain.
            ToolbarItems.Clear();
            {
                // Hidden on every platform other than Android.
                galleryCommentButton.IsVisible = Device.RuntimePlatform == Device.Android;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    //Add comment button to the toolbar;
                    var addCommentCommand = new ToolbarItem
                    {
                        Icon = "comment.png"
                    };
                    // The command resolves by name against the page's BindingContext.
                    addCommentCommand.SetBinding(MenuItem.CommandProperty, new Binding("AddCommentCommand"));
                    ToolbarItems.Add(addCommentCommand);
                }
                var shareButton = new ToolbarItem
                {
                    Icon = "shareIcon.png"
                };
                shareButton.SetBinding(MenuItem.CommandProperty, new Binding("ShareImageCommand"));
                // Added last, so on iOS it follows the comment item.
                ToolbarItems.Add(shareButton);
            }
        }
    }
}
