using System.Collections.Generic;

namespace Common.Core.DataModels.History
{
    /// <summary>
    /// The cached files a history step needs, and which of them is the original image.
    /// </summary>
    public class ResourcesInfo
    {
        public ResourcesInfo(string originalFileName, List<string> cachedFilesNames)
        {
            OriginalFileName = originalFileName;
            CachedFilesNames = cachedFilesNames ?? new List<string>();
        }

        public string OriginalFileName { get; }
        public List<string> CachedFilesNames { get; }
    }
}
