/*
 * Shows one post with its comments and likes. Posting a comment or pressing like goes through the
 * view model, updates the counters on screen, then rewrites that post's entry in the cached post
 * list for its library. Every handler reads the view model from BindingContext, so it must be set
 * before any event fires.
 */
using System;

using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Akavache;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MelriTix.Core.Settings;

namespace MelriTix.Modules.Libraries.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostDetailPage : ContentPage
    {
        public PostDetailPage()
        {
            InitializeComponent();
            // Runs when the entry's text is submitted. Null or empty text posts nothing, and the
            // comment count only goes up when PostComment returns true.
            comment.Completed += async (sender, e) =>
            {
                var commentItem = new CommentItem()
                {
                    Description = (sender as Entry)?.Text,
                    OwnerId = ViewModel.ViewModelData.Id,
                    DatePosted = DateTime.Now,
                    Fullname=$"{LorverelSettings.FirstName} {LorverelSettings.LastName}",
                    Image=LorverelSettings.BackendUrl+"/File/DownloadProfilePic"
                };
                if (!string.IsNullOrEmpty(commentItem.Description))
                {
                    // The entry is cleared before the await, so the typed text is gone even if
                    // posting fails.
                    comment.Text = "";
                    bool commentResult = await ViewModel.PostComment(commentItem);
                    if (commentResult)
                    {
                        ViewModel.ViewModelData.PostCommentCount++;
                        CommentCount.Text = $"{ViewModel.ViewModelData.PostCommentCount }"; 
                        await Update();
                    }
                    
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        public PostDetailPageViewModel ViewModel
        {
            get => BindingContext as PostDetailPageViewModel;
            set
            {
                // Assigning the same instance again skips the BindingContext reset and the change
                // notification.
                if (Equals(ViewModel, value)) return;
                BindingContext = value;
                OnPropertyChanged(nameof(ViewModel));
            }
        }

        async void OnLikeButtonClicked(object sender, EventArgs e)
        {
            var likeItem = new LikeItem() { OwnerId = ViewModel.ViewModelData.Id };
            var like = await ViewModel.PostLike(likeItem);
            if (like == null)
            {
                UserDialogs.Instance.Toast("Like failed");
                return;
            }

            // The icon, the label and the cache update run on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                ViewModel.ViewModelData.Liked = ViewModel.ViewModelData.PostLikeCount < like.Count;
                likeToolBar.Icon = ViewModel.ViewModelData.Liked ? 
                    "heart_red.png" : "heart.png" ;
                ViewModel.ViewModelData.PostLikeCount = like.Count;
                likeCount.Text = $"{like.Count}";
                await Update();
            });
        }
        async Task Update()
        {
            // Each library has its own cache key. The post with a matching Id gets the page's
            // counts copied in, and then the whole list is written back.
            var cached_posts = await BlobCache.LocalMachine.GetObject<List<PostItem>>($"Posts_{ViewModel.ViewModelData.LibraryId}");
            foreach (var post in cached_posts)
            {
                if (post.Id == ViewModel.ViewModelData.Id)
                {
                    post.PostLikeCount = ViewModel.ViewModelData.PostLikeCount;
                    post.Liked = ViewModel.ViewModelData.Liked;
                    post.PostCommentCount = ViewModel.ViewModelData.PostCommentCount;
                }
            }
            await BlobCache.LocalMachine.InsertObject($"Posts_{ViewModel.ViewModelData.LibraryId}", cached_posts);
        }

        private void CommentItemsListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection removes the highlight, so tapping the same comment again
            // raises this event again.
            CommentItemsListView.SelectedItem = null;
        }
    }
}
