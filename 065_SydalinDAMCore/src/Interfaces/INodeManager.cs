using System.Threading.Tasks;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Interfaces
{
    public interface INodeManager
    {
        FolderNodeModel RootFolder { get; }

        FolderNodeModel CurrentNode { get; set; }

        NodeNavigator NodeNavigator { get; }

        Task InitNodesAsync();

        bool HasNodes();

        bool HasCollections();
    }
}
