using System.Collections.Generic;
using Sydalin.DAM.Core.DataModels.Search;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// Everything a catalog file (*.sydalin) holds, written as JSON.
    /// </summary>
    public class CatalogModel
    {
        public const int CurrentVersion = 1;

        public int Version { get; set; } = CurrentVersion;

        public FolderNodeModel RootFolder { get; set; } = new FolderNodeModel { Name = "All Photos" };

        public List<CollectionNodeModel> Collections { get; set; } = new List<CollectionNodeModel>();

        public List<DAMImageModel> Images { get; set; } = new List<DAMImageModel>();

        /// <summary>
        /// The images opened by file rather than through a folder, by guid.
        /// </summary>
        public List<string> OpenedImageGuids { get; set; } = new List<string>();

        public List<RecentSearchDataModel> RecentSearches { get; set; } = new List<RecentSearchDataModel>();
    }
}
