using System.Collections.Generic;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A user collection: a named set of catalog images, independent of their folders.
    /// </summary>
    public class CollectionNodeModel
    {
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();

        public string Name { get; set; }

        public List<string> ImageGuids { get; set; } = new List<string>();
    }
}
