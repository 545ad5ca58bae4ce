using MelriTix.Core.ViewModels;
using Xamarin.Forms;

namespace MelriTix.Core.Options
{
    /// <summary>
    /// Settings of one list page; TagsFilter and CacheValidity stay null unless set.
    /// </summary>
    public class ListPageOptions : IListPageBaseOptions
    {
        public string Title { get; set; }
        public string BackgroundImage { get; set; }
        public Color BackgroundColor { get; set; }
        public string DrillDownPage { get; set; }
        public long? TagsFilter { get; set; }
        public long? CacheValidity { get; set; }
        public ListItemPickerMode PickerMode { get; set; }
        public string PlaceHolderText { get; set; }
        public bool AllowPullToRefresh { get; set; }
    }
}
