namespace MelriTix.Core.Services.Location.Google
{
    /// <summary>
    /// Settings of the Google directions lookups: the API key.
    /// </summary>
    public static class GmsDirection
    {
        private static string _apiKey;

        public static void Init(string apiKey)
        {
            _apiKey = apiKey;
        }
    }
}
