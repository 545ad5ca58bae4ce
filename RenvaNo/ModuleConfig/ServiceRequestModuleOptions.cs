/*
 * Plain settings bag for a service-request module, usable wherever module, list-page or page
 * options are expected; it holds values but has no logic.
 */
using MelriTix.Core.Extensions;
using MelriTix.Core.Options;
using MelriTix.Core.ViewModels;
using Xamarin.Forms;

namespace RenvaNo.ModuleConfig
{
    public class ServiceRequestModuleOptions : IModuleOptions, IListPageBaseOptions, IPageBaseOptions
    {
        public ListItemPickerMode PickerMode { get; set; }

        public long? TagsFilter { get; set; }

        public long? CacheValidity { get; set; }

        public string Title { get; set; }

        public string DrillDownPage { get; set; }
        public string PlaceHolderText { get; set; }
        /// <summary>
        /// Starts as white unless set; other properties start null, false or their default.
        /// </summary>
        public Color BackgroundColor { get; set; } = Color.White;
        public string BackgroundImage { get; set; }
        public bool AllowPullToRefresh { get; set; }
    }
}
