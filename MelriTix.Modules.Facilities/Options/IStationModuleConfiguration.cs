using MelriTix.Core.Options;

namespace MelriTix.Modules.Facilities.Options
{
    /// <summary>
    /// Settings of the facility list page and of what the details page lets the user do.
    /// </summary>
    public interface IStationModuleConfiguration
    {
        ListPageOptions FacilityList { get; set; }
        bool AllowFiltering { get; set; }
        bool AllowTakingPictures { get; set; }
        bool AllowComments { get; set; }
        bool AllowRating { get; set; }
        bool ShowNavigationButton { get; set; }
    }
}
