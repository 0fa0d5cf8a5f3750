/*
 * Wraps one filters-group DTO as a preset entry and produces preview bitmaps for it through the
 * presets service. Results reach listeners through ImageSourceChanged. The document and preview
 * update methods ask the parent list model to build an update DTO from a clone of DTO, so later
 * edits to DTO do not change a request already running. GeneratePreviewAsync instead builds its
 * own request from the parent's preview document copy and settings, and reuses a single cached
 * bitmap keyed by the settings hash.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets.Models;
using Common.Files.Helpers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Image;
using Common.Localizer.Helpers;
using Common.PresetsList.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using static Common.Core.Containers.AppStorages;

namespace Common.PresetsList.Models
{
    public class PresetItemModel : IPresetItemModel
    {
        private readonly IImageSizeCalculator _imageSizeCalculator;
        private readonly IPresetsListModel _parent;
        private readonly IPresetsService _presetService;
        private PresetUpdateDTO _updateDTO;

        /// <summary>
        /// Holds only the latest generated preview; a request with a different hash replaces it.
        /// </summary>
        private KeyValuePair<string, BitmapSource> _cache = new KeyValuePair<string, BitmapSource>();

        public event Action<BitmapSource> ImageSourceChanged;

        internal PresetItemModel(IPresetsListModel parent, IPresetsService presetsService,
            IImageSizeCalculator imageSizeCalculator,  IFiltersGroupDTO dto)
        {
            _imageSizeCalculator = imageSizeCalculator;
            _parent = parent;
            _presetService = presetsService.OrThrowIfNull(nameof(presetsService));
            DTO = dto;
            // Starts at -1 until the caller assigns a position.
            Position = -1;

            // Passing the amount through SetAmount truncates it to whole percent, so 0.756 becomes
            // 75 and is stored as 0.75.
            SetAmount((int)(dto.Amount * 100));
        }

        public IFiltersGroupDTO DTO { get; private set; }

        public int Position { get; set; }
        public bool IsUserPreset => DTO.IdGroup == (int)SydalinGroupPresets.User;

        /// <summary>
        /// The value is a percentage, so 50 stores 0.5.
        /// </summary>
        public void SetAmount(int value) => DTO.Amount = value * 0.01;

        public async Task UpdateDocumentAsync(System.Threading.CancellationTokenSource token)
        {
            // The request is kept in a field because GetName reads its preset, so GetName needs
            // one of the update methods to have run first.
            _updateDTO = _parent.CreateNewUpdateDTO(DTO.Clone(), token);

            UpdatePreview(await GetPresetPreviewAsync(_updateDTO));
        }

        public async Task UpdatePreviewPresetAsync(System.Threading.CancellationTokenSource token)
        {
            _updateDTO = _parent.CreateNewUpdateDTO(DTO.Clone(), token);

            UpdatePreview(await GetPresetPreviewAsync(_updateDTO));
        }

        public async Task<BitmapSource> GeneratePreviewAsync(System.Threading.CancellationTokenSource token)
        {
            var documentClone = await _parent.GetPreviewDocumetCopyAsync();
            var settings = await _parent.CreatePreviewSettingsAsync();
            var dto = new PresetUpdateDTO(DTO.Clone(), settings, token);

            return await GetPresetPreviewAsync(dto, documentClone);
        }

        public void ShowInFolder() => FileSystemHelper.FileSelect(DTO.PresetFilePath);

        public string GetPresetDialogFilter()
        {
            var extension = AppSettings.GetPresetExtension(true);

            string fileText = "<AppName> Look File".Translate();
            // Produces the dialog filter form of a label and a pattern separated by a bar, with
            // the extension repeated in both parts.
            var result = String.Format("{0} (*{1})|*{1}", fileText, extension);

            return result;
        }

        public void UpdateFiltersGroup(IFiltersGroupDTO filtersGroupDTO) => DTO = filtersGroupDTO;

        public void ForceUpdatedPreview(BitmapSource image) => ImageSourceChanged?.Invoke(image);

        protected virtual void UpdatePreview(PresetUpdateResult result)
        {
            // A null result compares as not false, so both missing and canceled results raise
            // nothing.
            if (result?.IsCanceled == false)
            {
                ImageSourceChanged?.Invoke(result.Image);
            }
        }

        protected virtual async Task<BitmapSource> GetPresetPreviewAsync(PresetUpdateDTO updateDTO, IImageDocument imageDocument)
        {
            var filtersHashKey = updateDTO.Settings.GetHash();

            // A hit needs the same hash and a non-null image, so a preview that came back empty is
            // requested again next time.
            if (TryGetFromCache(filtersHashKey, out var bitmapFromCache))
            {
                return bitmapFromCache;
            }

            var result = await _presetService.GetPreviewForPresetAsync(updateDTO, imageDocument);

            // Stores the result even when the image is null.
            _cache = new KeyValuePair<string, BitmapSource>(filtersHashKey, result?.Image);

            return _cache.Value;
        }

        protected virtual Task<PresetUpdateResult> GetPresetPreviewAsync(PresetUpdateDTO updateDTO)
        {
            return _presetService.GetPreviewForPresetAsync(updateDTO);
        }

        protected string GetName() => _updateDTO.Preset.Name;

        private bool TryGetFromCache(string key, out BitmapSource image)
        {
            image = null;

            if (_cache.Key == key && _cache.Value != null)
            {
                image = _cache.Value;
            }

            return image != null;
        }
    }
}
