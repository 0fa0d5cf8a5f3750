using System.Collections.Generic;
using System.Drawing;
using PListNet.Nodes;

namespace Common.Core.DataModels.History
{
    /// <summary>
    /// A history step as serialized: its state and crop nodes, the file it goes to, its hash and
    /// the cached files it needs.
    /// </summary>
    public class SerializedDocumentState
    {
        public Size ImageSize { get; set; }
        public DictionaryNode StateNode { get; set; }
        public DictionaryNode CropNode { get; set; }
        public string PathToStateFile { get; set; }
        public string StepHash { get; set; }
        public string OriginalFileName { get; set; }
        public List<string> CachedFilesNames { get; } = new List<string>();
    }
}
