namespace Common.Core.DataModels
{
    /// <summary>
    /// A cached resource: the key it is looked up by and the resource file name that holds it.
    /// Stored as JSON in the permanent cache file.
    /// </summary>
    public class CacheInfo
    {
        public CacheInfo(string key, string resourceName)
        {
            Key = key;
            ResourceName = resourceName;
        }

        public string Key { get; }
        public string ResourceName { get; }
    }
}
