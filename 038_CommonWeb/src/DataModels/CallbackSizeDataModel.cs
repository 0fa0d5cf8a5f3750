using Newtonsoft.Json;

namespace Common.Web.DataModels
{
    /// <summary>
    /// The browser size a page asks for.
    /// </summary>
    public class CallbackSizeDataModel
    {
        [JsonProperty("width")]
        public int Width { get; set; }

        [JsonProperty("height")]
        public int Height { get; set; }
    }
}
