/*
 * Maps a JSON object's option field to a string.
 */
using Newtonsoft.Json;

namespace Common.Sharing.Models.Devices
{
    public class Suffix
    {
        [JsonProperty("option")]
        public string Option { get; set; }
    }
}
