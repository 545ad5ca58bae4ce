/*
 * Builds a visible blue callout pin for a station. It copies the station's coordinates, name,
 * opening times, contact number, id and picture, and tags the pin as a station pin.
 */
using System;
using MelriTix.Core.Models;
using MelriTix.Modules.Facilities.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MelriTix.Modules.AroundMe.Statics
{
    public static class MapPin
    {
        public static CalloutPin GetFacilityCalloutPin(Station facility) {

            // The station must have Latitude and Longitude set, since both are read through Value.
            return new CalloutPin
            {
                Position = new Position(facility.Latitude.Value, facility.Longitude.Value),
                Title = facility.Name,
                ActionDate = facility.OpeningTimes,
                Subtitle = facility.ContactNumber,
                ItemId = facility.Id,
                Type = AroundMePinType.Station,
                DefaultPinColor = Color.Blue,
                IsVisible = true,
                Image = facility.PictureUrl,
                CalloutImage = "report"
            };

        }
    }
}
