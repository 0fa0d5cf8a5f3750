// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: merges brackets into one HDR image.
// No merge is made: the result holds no image.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiplWrapper
{
    public class MiplHDR : IDisposable
    {
        public Tuple<IMiplImage, MiplImageData> MakeHDR(IResultFactory resultFactory, IConvertImageHelper helper,
            List<string> pathToFiles, HDRSettingWrapper settings, Action<int> callback)
        {
            return Tuple.Create<IMiplImage, MiplImageData>(null, null);
        }

        /// <summary>
        /// Exposure values are not read here: each path keeps its place with EV 0.
        /// </summary>
        public List<KeyValuePair<string, float>> SortPathsByEV(List<string> pathToFiles)
        {
            return pathToFiles.Select(p => new KeyValuePair<string, float>(p, 0f)).ToList();
        }

        public void Dispose()
        {
        }
    }
}
