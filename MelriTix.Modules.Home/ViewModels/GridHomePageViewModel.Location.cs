using MelriTix.Core.Settings;
using System.Threading.Tasks;

namespace MelriTix.Modules.Home.ViewModels
{
    public partial class GridHomePageViewModel
    {
        /// <summary>
        /// Names the user's last known position into UserLocationName.
        /// </summary>
        public async Task MyLocation()
        {
            await MyLocationText(LorverelSettings.UserLocation);
        }
    }
}
