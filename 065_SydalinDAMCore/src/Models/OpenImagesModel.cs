using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common.Files.Helpers;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Models
{
    /// <summary>
    /// Opens image files by path: each one not yet in the catalog is added to it, all of them
    /// join the opened images, and the first one becomes the selected image and opens in the
    /// editor (a project file opens as its project and stays out of the catalog).
    /// </summary>
    public class OpenImagesModel
    {
        /// <summary>
        /// The extension of a saved project, which the open dialog offers beside the images.
        /// </summary>
        public const string ProjectExtension = ".sydalin";

        private readonly IDBManager _dbManager;
        private readonly SydalinOpenManager _openManager;
        private readonly IFolderImporter _folderImporter;

        public OpenImagesModel(IDBManager dbManager, SydalinOpenManager openManager, IFolderImporter folderImporter)
        {
            _dbManager = dbManager;
            _openManager = openManager;
            _folderImporter = folderImporter;
        }

        /// <summary>
        /// Opens the image or project chosen in the open dialog.
        /// </summary>
        public void OpenImagesFromDialog()
        {
            using (var dialog = FileDialogHelper.CreateOpenFileDialogWithAdditionalExtensions(ProjectExtension))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    OpenImagesAsync(dialog.FileNames.ToList()).DontAwaitLogError();
                }
            }
        }

        /// <summary>
        /// A file that cannot be read opens nothing; the loader's code is logged.
        /// </summary>
        public async Task OpenImagesAsync(List<string> paths)
        {
            await Task.Run(() =>
            {
                var catalog = _dbManager.Catalog;
                var opened = new List<DAMImageModel>();
                foreach (var path in paths.Where(File.Exists).Where(ImageFileTypes.CheckFileName).Select(Path.GetFullPath))
                {
                    var image = catalog.Images.FirstOrDefault(x => string.Equals(x.FilePath, path, StringComparison.OrdinalIgnoreCase));
                    if (image == null)
                    {
                        image = _folderImporter.CreateImageModel(path);
                        catalog.Images.Add(image);
                    }

                    if (!catalog.OpenedImageGuids.Contains(image.Guid))
                    {
                        catalog.OpenedImageGuids.Add(image.Guid);
                    }
                    opened.Add(image);
                }

                if (opened.Count == 0)
                {
                    return;
                }

                _dbManager.SaveCatalog();
                EventContainer.EventInstance.EventAggregator.GetEvent<SelectedImageModelChanged>()
                    .Publish(new SelectedImageChangedParameters(opened[0]));
            }).ConfigureAwait(false);

            if (paths.Count > 0)
            {
                await _openManager.OpenAsync(paths[0]).ConfigureAwait(false);
            }
        }
    }
}
