using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A folder of the catalog tree. The root has no path; every other node names a folder on disk.
    /// </summary>
    public class FolderNodeModel
    {
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();

        public string Name { get; set; }

        public string Path { get; set; }

        public List<FolderNodeModel> Children { get; set; } = new List<FolderNodeModel>();

        [JsonIgnore]
        public FolderNodeModel Parent { get; set; }

        public IEnumerable<FolderNodeModel> GetSelfAndDescendants()
        {
            yield return this;
            foreach (var child in Children)
            {
                foreach (var node in child.GetSelfAndDescendants())
                {
                    yield return node;
                }
            }
        }
    }
}
