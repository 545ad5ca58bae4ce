/*
 * Extends the base page options with list settings; the tag filter and cache validity may be null,
 * and picker mode uses ListItemPickerMode.
 */
using MelriTix.Core.ViewModels;

namespace MelriTix.Core.Options
{
    public interface IListPageBaseOptions : IPageBaseOptions
    {
        string DrillDownPage { get; set; }
        long? TagsFilter { get; set; }
        long? CacheValidity { get; set; }
        ListItemPickerMode PickerMode { get; set; }
        string PlaceHolderText { get; set; } 
        bool AllowPullToRefresh { get; set; }
    }
}
