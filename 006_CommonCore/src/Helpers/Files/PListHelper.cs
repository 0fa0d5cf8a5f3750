using System.IO;
using System.Text;
using Common.Infrastructure.Interfaces;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Helpers.Files
{
    /// <summary>
    /// Loads property lists from files and strings, and builds the CreationInfo entry written into
    /// saved steps and presets.
    /// </summary>
    public static class PListHelper
    {
        /// <summary>
        /// Reads the whole file first, so the file is not held open while it is parsed.
        /// </summary>
        public static DictionaryNode GetRootNodeFromFile(string path)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            {
                return PList.Load(stream) as DictionaryNode;
            }
        }

        public static DictionaryNode GetRootNodeFromFileSync(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return PList.Load(stream) as DictionaryNode;
            }
        }

        public static PNode LoadNodeFromString(string text)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
            {
                return PList.Load(stream);
            }
        }

        /// <summary>
        /// Name and version of the application that wrote the file; readers refuse files whose
        /// Version is newer than their own.
        /// </summary>
        public static DictionaryNode CreationInfo(IApplicationInfo applicationInfo)
        {
            return new DictionaryNode
            {
                { "Application", new StringNode(applicationInfo.AppName) },
                { "Version", new StringNode(applicationInfo.AppVersion.ToString()) }
            };
        }
    }
}
