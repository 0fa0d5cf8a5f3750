using System.Collections.Generic;

namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// A state written to a file, with the resources it refers to.
    /// </summary>
    public class ConvertedState
    {
        public string FilePath { get; }
        public List<string> Resources { get; }

        public ConvertedState(string filePath, List<string> resources)
        {
            FilePath = filePath;
            Resources = resources;
        }
    }
}
