namespace MelriTix.Core.Services.Location.Google
{
    /// <summary>
    /// Settings of the Google places lookups: the API key and the area searched by default.
    /// </summary>
    public static class GmsPlace
    {
        private static string _apiKey;
        private static string _location;
        private static int _radius;

        /// <summary>
        /// location is "latitude,longitude"; radius is in metres.
        /// </summary>
        public static void Init(string apiKey, string location, int radius)
        {
            _apiKey = apiKey;
            _location = location;
            _radius = radius;
        }
    }
}
