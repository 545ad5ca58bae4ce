/*
 * Gets place predictions for a query within MapSpan bounds and details by id, alongside Connect
 * and DisconnectAndRelease calls.
 */
using Xamarin.Forms.Maps;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriTix.Core.Services.Location.NativePlaces
{
	public interface INativePlacesApi
	{
		void Connect();
		void DisconnectAndRelease();
		Task<IEnumerable<IPlaceResult>> GetPredictions(string query, MapSpan bounds);
		Task<PlaceDetails> GetDetails(string id);
    }
}
