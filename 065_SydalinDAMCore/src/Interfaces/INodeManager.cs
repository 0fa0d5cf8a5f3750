using System.Threading.Tasks;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Interfaces
{
    public interface INodeManager
    {
        FolderNodeModel RootFolder { get; }

        FolderNodeModel CurrentNode { get; set; }

        /// <summary>
        /// The collection shown instead of the current folder, or null.
        /// </summary>
        CollectionNodeModel CurrentCollection { get; set; }

        NodeNavigator NodeNavigator { get; }

        Task InitNodesAsync();

        bool HasNodes();

        bool HasCollections();
    }
}
