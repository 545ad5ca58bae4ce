using System;
using MelriTix.Core.Models;
using MelriTix.Core.Services.Location;
using MelriTix.Core.Settings;
using Newtonsoft.Json;
using Xamarin.Forms.Maps;

namespace MelriTix.Modules.Facilities.Models
{
    /// <summary>
    /// A facility (station) with its position, opening times, contact details and type, extends
    /// BaseModel.
    /// </summary>
    public class Station : BaseModel<Guid>
    {
        public string Name { get; set; }

        public string Title { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public string OpeningTimes { get; set; }

        public string ContactNumber { get; set; }

        public string ContactEmail { get; set; }

        public string ContactPerson { get; set; }

        public string Address { get; set; }

        public string PictureUrl { get; set; }

        /// <summary>
        /// The region the station belongs to; the list groups by it.
        /// </summary>
        public string RegionId { get; set; }

        /// <summary>
        /// Id of the station's type in the FacilityType reference list.
        /// </summary>
        public int FacilityType { get; set; }

        /// <summary>
        /// Kilometres from the user's last known location; a station without a position comes
        /// last.
        /// </summary>
        [JsonIgnore]
        public double Distance => Latitude.HasValue && Longitude.HasValue
            ? SheshaSettings.UserLocation.DistanceTo(new Position(Latitude.Value, Longitude.Value))
            : double.MaxValue;

        public override string ToString()
        {
            return $"{Name} ({Latitude}, {Longitude})";
        }
    }
}
