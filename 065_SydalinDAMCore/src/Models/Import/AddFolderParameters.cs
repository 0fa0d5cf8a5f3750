using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Models.Import
{
    /// <summary>
    /// One folder to import and where it goes in the catalog.
    /// </summary>
    public class AddFolderParameters
    {
        public string FolderPath { get; }
        public FolderNodeModel ParentNode { get; }
        public bool IncludeSubfolders { get; }
        public bool CopyFiles { get; }
        public bool MoveFiles { get; }
        /// <summary>
        /// True adds the folder as its own node under the parent; false puts its images into the
        /// parent node.
        /// </summary>
        public bool CreateFolderNode { get; }

        public AddFolderParameters(string folderPath, FolderNodeModel parentNode, bool includeSubfolders,
            bool copyFiles, bool moveFiles, bool createFolderNode)
        {
            FolderPath = folderPath;
            ParentNode = parentNode;
            IncludeSubfolders = includeSubfolders;
            CopyFiles = copyFiles;
            MoveFiles = moveFiles;
            CreateFolderNode = createFolderNode;
        }
    }
}
