using MelriTix.Core.Options;

namespace MelriTix.Modules.Facilities.Options
{
    public class StationModuleConfiguration : IStationModuleConfiguration
    {
        public StationModuleConfiguration()
        {
            // An empty configuration gives a working facility list whose rows open the details,
            // with filtering, photos, comments, rating and the navigation button on.
            FacilityList = new ListPageOptions
            {
                Title = "Facilities",
                DrillDownPage = "FacilityDetailsPage",
                PlaceHolderText = "No facilities found",
                AllowPullToRefresh = true
            };
            AllowFiltering = true;
            AllowTakingPictures = true;
            AllowComments = true;
            AllowRating = true;
            ShowNavigationButton = true;
        }

        public ListPageOptions FacilityList { get; set; }
        public bool AllowFiltering { get; set; }
        public bool AllowTakingPictures { get; set; }
        public bool AllowComments { get; set; }
        public bool AllowRating { get; set; }
        public bool ShowNavigationButton { get; set; }
    }
}
