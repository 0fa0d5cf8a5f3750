/*
 * Imports image files from a folder on disk into the catalog held by the database manager. Both
 * entry points run on a pool thread. For copy or move into a node that has a path, Transfer first
 * puts the files into the target folder and AddFolder then catalogs the folder they landed in.
 * Otherwise AddFolder catalogs the source folder where it is. AddFolder builds or reuses folder
 * nodes and adds one image model per new file, read through the EXIF loader, after which the
 * catalog is saved once and ReadyForImagesLoading is published so the gallery reloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Import;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Infrastructure.Enums.Import;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Adds folders of image files to the catalog, either in place or copied or moved into the
    /// target node's folder, saves the catalog and has the gallery show it.
    /// </summary>
    public class FolderImporter : IFolderImporter
    {
        private readonly IDBManager _dbManager;
        private readonly INodeManager _nodeManager;
        private readonly IExifLoader _exifLoader;

        public FolderImporter(IDBManager dbManager, INodeManager nodeManager, IExifLoader exifLoader)
        {
            _dbManager = dbManager;
            _nodeManager = nodeManager;
            _exifLoader = exifLoader;
        }

        /// <summary>
        /// A null target node means the root folder. With an organize type other than by date or by
        /// original folders, Transfer returns the parent's own path, so the files land beside its
        /// others and no extra node is made.
        /// </summary>
        public virtual Task AddNewFolderAsync(string folderPath, FolderNodeModel targetNode, ImportImageActionType actionType,
            OrganizeFoldersType organizeFoldersType, bool includeSubfolders)
        {
            return Task.Run(() =>
            {
                var parent = targetNode ?? _nodeManager.RootFolder;
                var sourcePath = folderPath;
                // Copy and move need a folder on disk to go to; the root node has none.
                if (actionType != ImportImageActionType.Add && parent.Path != null)
                {
                    // sourcePath becomes the destination, so the cataloging below reads the copied
                    // or moved files, not the originals.
                    sourcePath = Transfer(folderPath, parent.Path, actionType, organizeFoldersType, includeSubfolders);
                    AddFolder(sourcePath, parent, includeSubfolders, createFolderNode: sourcePath != parent.Path);
                }
                else
                {
                    // Add keeps the files where they are and always gives the folder its own node.
                    // Copy or move into a parent with no path does the same, with no files
                    // touched.
                    AddFolder(sourcePath, parent, includeSubfolders, createFolderNode: true);
                }
                // Saving and publishing happen once, after everything is added; an exception from
                // Transfer or AddFolder ends the task before either.
                _dbManager.SaveCatalog();
                EventContainer.EventInstance.EventAggregator.GetEvent<ReadyForImagesLoading>().Publish();
            });
        }

        /// <summary>
        /// Imports each folder in turn; move wins over copy when both flags are set, and a transfer
        /// always organizes by original folders. Progress is a percentage after each folder, e.g.
        /// with four folders 25, 50, 75 and 100; a null progress is skipped, and an empty sequence
        /// reports nothing but still saves and publishes.
        /// </summary>
        public virtual Task AddNewFolderAsync(IEnumerable<AddFolderParameters> folders, IProgress<double> progress)
        {
            return Task.Run(() =>
            {
                var list = folders.ToList();
                for (var i = 0; i < list.Count; i++)
                {
                    var parameters = list[i];
                    var actionType = parameters.MoveFiles ? ImportImageActionType.Move
                        : parameters.CopyFiles ? ImportImageActionType.Copy
                        : ImportImageActionType.Add;
                    var parent = parameters.ParentNode ?? _nodeManager.RootFolder;
                    var sourcePath = parameters.FolderPath;
                    if (actionType != ImportImageActionType.Add && parent.Path != null)
                    {
                        sourcePath = Transfer(sourcePath, parent.Path, actionType, OrganizeFoldersType.ByOriginalFolders,
                            parameters.IncludeSubfolders);
                    }
                    // Unlike the other overload, whether a node is created comes from the
                    // parameters alone, even when the files went straight into the parent's
                    // folder.
                    AddFolder(sourcePath, parent, parameters.IncludeSubfolders, parameters.CreateFolderNode);
                    progress?.Report((i + 1) * 100d / list.Count);
                }
                _dbManager.SaveCatalog();
                EventContainer.EventInstance.EventAggregator.GetEvent<ReadyForImagesLoading>().Publish();
            });
        }

        /// <summary>
        /// A missing folder is skipped without error. The node is looked up among the parent's
        /// direct children by full path, ignoring case, so a re-import reuses it. Its name is the
        /// last path segment after a trailing separator is trimmed.
        /// </summary>
        private void AddFolder(string folderPath, FolderNodeModel parent, bool includeSubfolders, bool createFolderNode)
        {
            if (!Directory.Exists(folderPath))
            {
                return;
            }

            var node = parent;
            if (createFolderNode)
            {
                var fullPath = Path.GetFullPath(folderPath);
                node = parent.Children.FirstOrDefault(x => string.Equals(x.Path, fullPath, StringComparison.OrdinalIgnoreCase));
                if (node == null)
                {
                    node = new FolderNodeModel { Name = Path.GetFileName(fullPath.TrimEnd(Path.DirectorySeparatorChar)), Path = fullPath, Parent = parent };
                    parent.Children.Add(node);
                }
            }

            var catalog = _dbManager.Catalog;
            foreach (var file in Directory.EnumerateFiles(folderPath).Where(IsImageFile))
            {
                var filePath = Path.GetFullPath(file);
                // A file already in the catalog under the same full path, compared ignoring case,
                // is skipped, so importing again adds only new files.
                if (catalog.Images.Any(x => string.Equals(x.FilePath, filePath, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                var image = CreateImageModel(filePath);
                // The image belongs to the new node, or to the parent itself when no node was
                // made; search later uses this guid to reopen the image's folder.
                image.FolderGuid = node.Guid;
                catalog.Images.Add(image);
            }

            if (includeSubfolders)
            {
                foreach (var subfolder in Directory.EnumerateDirectories(folderPath))
                {
                    AddFolder(subfolder, node, true, true);
                }
            }
        }

        /// <summary>
        /// The extension is lower-cased before the raw check, so an upper-case raw extension still
        /// counts as raw.
        /// </summary>
        public DAMImageModel CreateImageModel(string filePath)
        {
            var info = new FileInfo(filePath);
            var size = _exifLoader.GetImageSize(filePath);
            return new DAMImageModel
            {
                FilePath = filePath,
                Width = size.Width,
                Height = size.Height,
                Size = info.Length,
                IsRaw = ImageFileTypes.IsRawExtension(info.Extension.ToLower()),
                ImageAttributesModel = ReadAttributes(filePath, info)
            };
        }

        /// <summary>
        /// What the info panel shows of the image's EXIF; the file's date when it has no date taken.
        /// </summary>
        private ImageAttributesModel ReadAttributes(string filePath, FileInfo info)
        {
            var exif = _exifLoader.ReadMetadata(filePath);
            var shot = _exifLoader.ReadBatchExif(filePath);
            return new ImageAttributesModel
            {
                DateTaken = shot.DateTimeOriginal ?? info.LastWriteTime,
                CameraModel = exif.CameraModel ?? string.Empty,
                ISO = (int)exif.IsoSpeed,
                Aperture = exif.FNumber,
                ExposureValue = shot.ExposureBiasValue ?? 0,
                FocalLength = exif.FocalLength,
                ShutterSpeed = exif.ShutterSpeed
            };
        }

        /// <summary>
        /// Copies or moves the image files into the target folder and returns the folder they now
        /// sit in.
        /// </summary>
        private static string Transfer(string sourcePath, string targetPath, ImportImageActionType actionType,
            OrganizeFoldersType organizeFoldersType, bool includeSubfolders)
        {
            // The files go to a subfolder named by today's date in year-month-day form, to a
            // subfolder named after the source folder's last segment, or, for any other value,
            // straight into the target folder.
            string destination;
            switch (organizeFoldersType)
            {
                case OrganizeFoldersType.ByImportDate:
                    destination = Path.Combine(targetPath, DateTime.Now.ToString("yyyy-MM-dd"));
                    break;
                case OrganizeFoldersType.ByOriginalFolders:
                    destination = Path.Combine(targetPath, Path.GetFileName(Path.GetFullPath(sourcePath).TrimEnd(Path.DirectorySeparatorChar)));
                    break;
                default:
                    destination = targetPath;
                    break;
            }

            var option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (var file in Directory.EnumerateFiles(sourcePath, "*", option).Where(IsImageFile).ToList())
            {
                // Only by original folders keeps each file's path relative to the source,
                // rebuilding its subfolders under the destination; the other types flatten every
                // file into the destination by name.
                var relative = organizeFoldersType == OrganizeFoldersType.ByOriginalFolders
                    ? Path.GetRelativePath(sourcePath, file)
                    : Path.GetFileName(file);
                var targetFile = Path.Combine(destination, relative);
                // CreateDirectory does nothing when the folder exists. File.Move and File.Copy
                // throw when the target file already exists, which ends the whole import.
                Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
                if (actionType == ImportImageActionType.Move)
                {
                    File.Move(file, targetFile);
                }
                else
                {
                    File.Copy(file, targetFile);
                }
            }

            return destination;
        }

        /// <summary>
        /// The same name check decides what Transfer moves and what AddFolder catalogs.
        /// </summary>
        private static bool IsImageFile(string path) => ImageFileTypes.CheckFileName(path);
    }
}
