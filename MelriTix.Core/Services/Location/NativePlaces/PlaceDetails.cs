namespace MelriTix.Core.Services.Location.NativePlaces
{
    /// <summary>
    /// The details INativePlacesApi gives for a place.
    /// </summary>
    public class PlaceDetails
    {
    }
}
