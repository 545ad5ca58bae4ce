// Stand-in for Xamarin.Forms.Maps' Geocoder: addresses for a position.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public class Geocoder
    {
        /// <summary>The addresses known for the position: none, as the stand-in has no geocoding service.</summary>
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            return Task.FromResult(Enumerable.Empty<string>());
        }
    }
}
