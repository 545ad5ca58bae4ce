using Newtonsoft.Json;

namespace MelriTix.Core.Models
{
    /// <summary>
    /// The token endpoint's answer.
    /// </summary>
    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }
}
