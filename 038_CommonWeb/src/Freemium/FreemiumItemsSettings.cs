/*
 * Serializable snapshot of remaining free uses: Tools holds one count per named tool, and each int
 * property holds the count for one feature, with JSON keys equal to the property names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Common.Web.Freemium
{
    public class FreemiumItemsSettings
    {
        /// <summary>
        /// Entries are found by Name; when the JSON lacks this key, Newtonsoft leaves the list
        /// null.
        /// </summary>
        [JsonProperty("Tools")]
        public List<FreemiumToolItem> Tools { get; set; }
        [JsonProperty("Presets")]
        public int Presets { get; set; }
        /// <summary>
        /// This is the only count that is lowered by a caller-chosen amount rather than by one.
        /// </summary>
        [JsonProperty("Images")]
        public int Images { get; set; }
        /// <summary>
        /// Lowered through the GenSwap feature value; SceneExpand is lowered in the same way
        /// through GenExpand.
        /// </summary>
        [JsonProperty("SceneSwap")]
        public int SceneSwap { get; set; }
        [JsonProperty("SceneExpand")]
        public int SceneExpand { get; set; }
        [JsonProperty("GenErase")]
        public int GenErase { get; set; }
        [JsonProperty("SupersharpAI")]
        public int SupersharpAI { get; set; }
        [JsonProperty("Noiseless")]
        public int Noiseless { get; set; }
        [JsonProperty("MagicLightAI")]
        public int MagicLightAI { get; set; }
        [JsonProperty("HDRMerge")]
        public int HDRMerge { get; set; }
        [JsonProperty("FocusStacking")]
        public int FocusStacking { get; set; }
        [JsonProperty("UpscaleAI")]
        public int UpscaleAI { get; set; }
        [JsonProperty("PhotoRestoration")]
        public int PhotoRestoration { get; set; }
        [JsonProperty("PanoramaStitching")]
        public int PanoramaStitching { get; set; }
        [JsonProperty("CompositionAI")]
        public int CompositionAI { get; set; }
        [JsonProperty("PortraitBackground")]
        public int PortraitBackground { get; set; }
        [JsonProperty("BackgroundRemovalAI")]
        public int BackgroundRemovalAI { get; set; }
    }
}
