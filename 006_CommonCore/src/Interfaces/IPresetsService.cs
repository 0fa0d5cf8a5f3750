/*
 * Declares the preset API used by the rest of the program. It covers groups, lookup by numeric id
 * or uuid, saving, copying and deleting, favourites, loading a preset from a file, applying a
 * preset to a document, and preview generation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;

namespace Common.Core.Interfaces {
    public interface IPresetsService {
		AddPresetGroupResult AddNewGroup(string fileName);
		void CopyPreset(IFiltersGroupDTO preset, string newPlacePath);
		void DeleteGroup(GroupPreset group);
		void DeletePreset(IFiltersGroupDTO preset);
		IEnumerable<IFiltersGroupDTO> GetGroupPreset(int idGroup);
		IEnumerable<GroupPreset> GetGroups();
		IFiltersGroupDTO GetPreset(int idPreset);
		/// <summary>
		/// The uuid overload matters because position, favourite and user checks elsewhere key on
		/// uuid strings.
		/// </summary>
		IFiltersGroupDTO GetPreset(string uuid);
		int GetPresetPositionInGroup(string uuid, int idGroup);
		Task<PresetUpdateResult> GetPreviewForPresetAsync(PresetUpdateDTO updateDTO, IImageDocument document);
		Task<PresetUpdateResult> GetPreviewForPresetAsync(PresetUpdateDTO updateDTO);
		bool IsDcpPresentInCurrentFilters(IImageDocument document);
		bool IsUserPresetExist(string presetName);
		/// <summary>
		/// Unlike IPresetsManager.AddNewPreset, saving here takes only the document and name, with
		/// no layers manager or storage.
		/// </summary>
		IFiltersGroupDTO SavePreset(IImageDocument document, string newPresetName, bool saveDcp = true);
		/// <summary>
		/// Takes the history service and a step description along with the preset, so the change
		/// can be recorded under that description.
		/// </summary>
		void SetPreset(IImageDocument document, ILayersManager layersManager, IFiltersGroupDTO presetData, IHistoryService historyService, string historyStepDescription);
		void StopUpdatePresetPreview();
		void UpdatePresetFavorite(string uuid, bool isFavorite);
		IFiltersGroupDTO UpdatePresetFromFile(string path, string name, int idGroup);
	}
}
