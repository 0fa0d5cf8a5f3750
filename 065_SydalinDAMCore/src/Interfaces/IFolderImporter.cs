using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Import;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Infrastructure.Enums.Import;

namespace Sydalin.DAM.Core.Interfaces
{
    public interface IFolderImporter
    {
        Task AddNewFolderAsync(string folderPath, FolderNodeModel targetNode, ImportImageActionType actionType,
            OrganizeFoldersType organizeFoldersType, bool includeSubfolders);

        Task AddNewFolderAsync(IEnumerable<AddFolderParameters> folders, IProgress<double> progress);

        /// <summary>
        /// The catalog's entry for an image file, in no folder: its pixel size, file size and what
        /// the info panel shows of its EXIF.
        /// </summary>
        DAMImageModel CreateImageModel(string filePath);
    }
}
