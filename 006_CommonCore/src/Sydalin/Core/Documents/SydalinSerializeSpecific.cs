using System.Collections.Generic;
using System.IO;
using Common.Core.Interfaces;
using PListNet.Nodes;

namespace Sydalin.Core.Documents
{
    /// <summary>
    /// Adds to a saved editor document its original image, kept as a cached resource, so the
    /// document can be opened without the source file.
    /// </summary>
    public class SydalinSerializeSpecific : ISerializeSpecific
    {
        public const string OriginalImageKey = "MPOriginalImage";

        private readonly IImageDocument _document;

        public SydalinSerializeSpecific(IImageDocument document)
        {
            _document = document;
        }

        public List<string> CachedFilesNames { get; } = new List<string>();

        public void AdditionData(DictionaryNode node, bool saveOriginalImage = true)
        {
            CachedFilesNames.Clear();
            if (!saveOriginalImage || _document.Original == null)
            {
                return;
            }

            var cachedPath = _document.CacheManager.AddMiplImageToCache(_document.Original);
            if (string.IsNullOrEmpty(cachedPath))
            {
                return;
            }

            CachedFilesNames.Add(cachedPath);
            node[OriginalImageKey] = new StringNode(Path.GetFileName(cachedPath));
        }
    }
}
