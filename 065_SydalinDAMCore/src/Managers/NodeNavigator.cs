using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Moves the current node of the catalog tree.
    /// </summary>
    public class NodeNavigator
    {
        private readonly INodeManager _nodeManager;

        public NodeNavigator(INodeManager nodeManager)
        {
            _nodeManager = nodeManager;
        }

        /// <summary>
        /// The root node stands for all photos of the catalog.
        /// </summary>
        public void SetAllPhotosAsCurrentNode() => _nodeManager.CurrentNode = _nodeManager.RootFolder;
    }
}
