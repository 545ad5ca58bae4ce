/*
 * Shows a list of comments for a page whose title and comments both arrive as navigation
 * parameters.
 */
using MvvmHelpers;
using Prism.Navigation;
using MelriTix.Core.Models;
using MelriTix.Core.ViewModels;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class GallleryViewCommentsListPageViewModel : PrismBaseViewModel
    {
        private ObservableRangeCollection<Comment> _comments;
        public ObservableRangeCollection<Comment> Comments
        {
            get { return _comments; }
            set
            {
                if (Equals(_comments, value)) return;
                _comments = value;
                OnPropertyChanged();
            }
        }
        public GallleryViewCommentsListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // Both values are cast directly, so a value of another type under "title" or
            // "comments" throws InvalidCastException.
            base.Title = (string)parameters["title"];
            Comments = (ObservableRangeCollection<Comment>)parameters["comments"];
        }
    }
}
