/*
 * Exposes preset operations by forwarding to two collaborators: a presets manager, which builds
 * previews and creates presets from a document, and a presets storage, which holds loaded presets
 * and groups. Saving a preset hands the injected layers manager and storage to the manager, so the
 * new preset is written and registered in one call. Applying a preset goes through SetPreset. It
 * skips a layer that already shows the unchanged preset, updates the layer's filter group, records
 * a history step and reports the action to analytics. Saves and pack imports also send analytics
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Unity;

namespace Common.Core.Services
{
    using Web.Helpers;
    using Infrastructure.Logics.Special;

    public class PresetsService : IPresetsService
    {
        private readonly IPresetsStorage _presetsStorage;
        private readonly IPresetsManager _presetsManager;
        private readonly ILayersManager _layersManager;

        [InjectionConstructor]
        public PresetsService(IPresetsManager presetsManager, IPresetsStorage presetsStorage, ILayersManager layersManager)
        {
            _presetsStorage = presetsStorage.OrThrowIfNull(nameof(presetsStorage));
            _presetsManager = presetsManager.OrThrowIfNull(nameof(presetsManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        public void StopUpdatePresetPreview()
        {
            _presetsManager.StopUpdatePresetPreview();
        }

        public IFiltersGroupDTO SavePreset(IImageDocument document, string newPresetName, bool saveDcp = true)
        {
            // The event is sent before the save, so it is reported even when AddNewPreset fails; a
            // null document sends a null guid.
            Analytics.SendAsync(AnalyticsEventsEnum.ActionsSavePreset, null, document?.Guid);
            // The manager gets the layers manager and storage so it can read the document's
            // current filters and store the new preset; saveDcp defaults to true.
            return _presetsManager.AddNewPreset(document, _layersManager, _presetsStorage, newPresetName, saveDcp);
        }

        public Task<PresetUpdateResult> GetPreviewForPresetAsync(PresetUpdateDTO updateDTO)
        {
            return _presetsManager.GetPreviewImageAsync(updateDTO);
        }

        public bool IsDcpPresentInCurrentFilters(IImageDocument document)
        {
            return _presetsManager.IsDcpPresentInCurrentFilters(document, _layersManager);
        }

        public IFiltersGroupDTO UpdatePresetFromFile(string path, string name, int idGroup)
        {
            // The preset is read from the file under the given group, then the stored preset with
            // the same uuid is replaced by it.
            var file = _presetsStorage.GetPresetFromFile(path, name, idGroup);
            var result = _presetsStorage.UpdatePresetByUuid(file, idGroup);
            return result;
        }

        public IFiltersGroupDTO GetPreset(int idPreset)
        {
            return _presetsStorage.GetPreset(idPreset);
        }

        public void SetPreset(IImageDocument document, ILayersManager layersManager, IFiltersGroupDTO presetData, IHistoryService historyService, string historyStepDescription)
        {
            // Cancellation through document.CancellationToken at any step ends the call silently;
            // steps already done stay done, and the later ones, such as history and analytics, are
            // skipped.
            try
            {
                // A document without a processing manager or current layer ends the call with no
                // change, no history step and no analytics.
                var currentLayer = document?.CurrentLayer;
                if (document?.ProcessingManager == null || currentLayer == null)
                {
                    return;
                }

                // Applying the same unchanged preset twice does nothing the second time.
                if (CheckIsPresetAllreadySet(presetData, currentLayer))
                {
                    return;
                }

                // The layersManager argument does the update, not the injected one; when it is
                // null nothing is applied but the call goes on. A null presetData still reaches
                // this call, before the null check below.
                layersManager?.UpdateFilterGroup(document, document.CurrentLayer.ID, presetData, document.CancellationToken);

                if (presetData == null)
                {
                    return;
                }

                // The step is added only for a non-null preset, after the layer update.
                historyService?.AddStep(historyStepDescription, document.CancellationToken);

                // The user group holds user-saved presets; their names are sent as "Custom" so
                // user-typed names are not sent to analytics.
                var presetStatisticName = presetData.IdGroup == (int)SydalinGroupPresets.User ? "Custom" : presetData.Name;
                Analytics.SendAsync(AnalyticsEventsEnum.ActionsApplyPreset, presetStatisticName, document?.Guid);
            }
            catch(OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// True only when the layer's filter group carries the preset's uuid and the layer has not
        /// been edited since; a layer whose preset was changed gets the preset again.
        /// </summary>
        private static bool CheckIsPresetAllreadySet(IFiltersGroupDTO presetData, ILayer layer)
        {
            return presetData != null && layer.FiltersGroup.Uuid == presetData.Uuid && !layer.IsPresetChanged;
        }

        public Task<PresetUpdateResult> GetPreviewForPresetAsync(PresetUpdateDTO updateDTO, IImageDocument document)
        {
           return _presetsManager.GetPreviewImageAsync(updateDTO, document);
        }

        public IFiltersGroupDTO GetPreset(string uuid)
        {
            return _presetsStorage.GetPresetByUuid(uuid);
        }

        public int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            return _presetsStorage.GetPresetPositionInGroup(uuid,idGroup);
        }

        public AddPresetGroupResult AddNewGroup(string fileName)
        {
            var addGroupResult = _presetsStorage.AddNewGroup(fileName);
            // The group name is looked up after the import; when no group has the returned id, for
            // example -1 from a failed import, null is sent as the name.
            var groupName = GetGroups().FirstOrDefault(g => g.Id == addGroupResult.GroupID)?.Name;
            Analytics.SendAsync(AnalyticsEventsEnum.ActionsImportPack, groupName, "");
            return addGroupResult;
        }

        public void DeleteGroup(GroupPreset group)
        {
            _presetsStorage.DeleteGroup(group);
        }

        public void DeletePreset(IFiltersGroupDTO preset)
        {
            _presetsStorage.DeletePreset(preset);
        }

        public void CopyPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            _presetsStorage.CopyPreset(preset, newPlacePath);
        }

        public IEnumerable<IFiltersGroupDTO> GetGroupPreset(int idGroup)
        {
            return _presetsStorage.GetPresetsGroup(idGroup);
        }

        public IEnumerable<GroupPreset> GetGroups()
        {
            return _presetsStorage.GetGroups();
        }

        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            _presetsStorage.UpdatePresetFavorite(uuid, isFavorite);
        }
        public bool IsUserPresetExist(string presetName)
        {
            return _presetsStorage.IsUserPresetExist(presetName);
        }
    }
}
