namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// An editing state and the cache folder its resources live in.
    /// </summary>
    public class StateSettings
    {
        public string CacheFolder { get; }
        public string State { get; }

        public StateSettings(string cacheFolder, string state)
        {
            CacheFolder = cacheFolder;
            State = state;
        }
    }
}
