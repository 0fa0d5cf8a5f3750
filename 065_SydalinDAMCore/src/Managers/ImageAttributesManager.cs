/*
 * Binds the attribute commands of the DAM command mediator to edits of the catalog's images. Each
 * command resolves the current selection to catalog images by guid and applies one change to all
 * of them. It then saves the catalog and publishes ReadyForImagesLoading so the gallery redraws.
 * Trashing also strips the removed images from the opened-image list and from every collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Helpers;
using Common.Files.Helpers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Storages;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Answers the rating, colour label and flag commands for the selected images, keeps the values
    /// on the catalog's images and saves the catalog at once; moves the selected images to the
    /// recycle bin or shows the selected one in the file browser.
    /// </summary>
    public class ImageAttributesManager
    {
        private const int MaxRating = 5;

        private readonly IDBManager _dbManager;
        private readonly DAMStorage _storage;

        public ImageAttributesManager(IDBManager dbManager, DAMStorage storage)
        {
            _dbManager = dbManager;
            _storage = storage;

            // Without a registered mediator no command is bound and the instance does nothing.
            var mediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            if (mediator == null)
            {
                return;
            }

            var commands = mediator.AttributesCommands;
            // SetRating stores the given value as is; only increase and decrease are clamped, e.g.
            // 5 stays 5 on increase and 0 stays 0 on decrease.
            commands.SetRating.ActionExecute = rating => Change(x => x.Rating = rating);
            commands.IncreaseCommand.ActionExecute = () => Change(x => x.Rating = Math.Min(x.Rating + 1, MaxRating));
            commands.DecreaseCommand.ActionExecute = () => Change(x => x.Rating = Math.Max(x.Rating - 1, 0));
            commands.SetColor.ActionExecute = color => Change(x => x.ColorType = color);
            commands.SetFlag.ActionExecute = flag => Change(x => x.FlagType = flag);
            // Always marks the images as rejected, whatever their current flag.
            commands.RejectOrSubtractCommand.ActionExecute = () => Change(x => x.FlagType = ImageFlagType.Rejected);
            commands.MoveToTrash.ActionExecute = MoveToTrash;
            // Acts on the single selected model and passes a null path when none is selected.
            commands.ShowInExplorer.ActionExecute = () => FileSystemHelper.FileSelect(_storage.SelectedModel?.FilePath);
        }

        private List<DAMImageModel> GetSelectedImages()
        {
            // Selected models not found in the catalog are ignored; the result is a new list, so
            // callers can change catalog.Images while using it.
            var guids = _storage.SelectedModels.Select(x => x.Guid).ToHashSet();
            return _dbManager.Catalog.Images.Where(x => guids.Contains(x.Guid)).ToList();
        }

        private void Change(Action<DAMImageModel> change)
        {
            GetSelectedImages().ForEach(change);
            Save();
        }

        /// <summary>
        /// An image whose file the recycle bin refuses stays in the catalog.
        /// </summary>
        private void MoveToTrash()
        {
            var catalog = _dbManager.Catalog;
            // ToHashSet runs every recycle-bin call once, before any removal, and keeps only the
            // images whose move succeeded.
            var trashed = GetSelectedImages().Where(x => FileOperationsHelper.MoveToRecycleBin(x.FilePath))
                .Select(x => x.Guid).ToHashSet();
            catalog.Images.RemoveAll(x => trashed.Contains(x.Guid));
            catalog.OpenedImageGuids.RemoveAll(trashed.Contains);
            catalog.Collections.ForEach(x => x.ImageGuids.RemoveAll(trashed.Contains));
            Save();
        }

        private void Save()
        {
            _dbManager.SaveCatalog();
            EventContainer.EventInstance.EventAggregator.GetEvent<ReadyForImagesLoading>().Publish();
        }
    }
}
