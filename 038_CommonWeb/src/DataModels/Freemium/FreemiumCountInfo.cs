/*
 * Holds seventeen independent int counts, one per feature, with no JSON name attributes and no
 * validation. Each count is zero until it is set.
 */
namespace Common.Web.DataModels.Freemium
{
    /// <summary>
    /// The free attempts the server grants for each feature.
    /// </summary>
    public class FreemiumCountInfo
    {
        /// <summary>
        /// No rule ties the counts together, and a negative value is kept as given.
        /// </summary>
        public int Tools { get; set; }
        public int Presets { get; set; }
        public int Images { get; set; }
        public int SceneSwap { get; set; }
        public int SceneExpand { get; set; }
        public int GenErase { get; set; }
        public int SupersharpAI { get; set; }
        public int Noiseless { get; set; }
        public int MagicLightAI { get; set; }
        public int HDRMerge { get; set; }
        public int FocusStacking { get; set; }
        public int UpscaleAI { get; set; }
        public int PhotoRestoration { get; set; }
        public int PanoramaStitching { get; set; }
        public int CompositionAI { get; set; }
        public int PortraitBackground { get; set; }
        public int BackgroundRemovalAI { get; set; }
    }
}
