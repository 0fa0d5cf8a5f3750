using System;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.Interfaces;
/// <summary>
/// Base interface for template preset
/// </summary>
public interface INewPresetItemModel : IDisposable
{
    /// <summary>
    /// Path to filtered image
    /// </summary>
    string Path { get; }

    /// <summary>
    /// Preset directory name
    /// </summary>
    string DirectoryName { get; }

    /// <summary>
    /// True if it is own preset
    /// </summary>
    bool IsUserPreset { get; }

    /// <summary>
    /// Preset position in the def
    /// </summary>
    int Position { get; set; }

    /// <summary>
    /// Preset is selected
    /// </summary>
    bool IsSelected { get; set; }

    /// <summary>
    /// Preset name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Preset is favorite
    /// </summary>
    bool IsFavorite { get; }

    /// <summary>
    /// Preset guid
    /// </summary>
    string Uuid { get; }

    /// <summary>
    /// Preset preview image is ready
    /// </summary>
    bool IsPreviewReady { get; set; }

    /// <summary>
    /// To preset added to favorites
    /// </summary>
    DateTime AddToFavoritesDate { get; }

    /// <summary>
    /// Preset order for sorting in a collection of favorite presets
    /// </summary>
    double FavoritesOrder { get; }

    /// <summary>
    /// Preset order for sorting in a collection of presets
    /// </summary>
    double PresetOrder { get; }

    /// <summary>
    /// Preview image of image changed by preset
    /// </summary>
    IPreviewImage GetPresetPreviewImage(Common.ImageProcessing.Primitives.PresetSettings presetSettings);

    /// <summary>
    /// Whether the preset differs from its stored state.
    /// </summary>
    public Task<bool> GetIsChangedAsync();

    /// <summary>
    /// Show preset in the explorer
    /// </summary>
    void ShowInFolder();

    /// <summary>
    /// Applies preset to current image
    /// </summary>
    bool ApplyTemplate(float amount);

    /// <summary>
    /// Hide preset image preview
    /// </summary>
    void StopShowSinglePreview();

    /// <summary>
    /// Show preset image preview
    /// </summary>
    void ShowSinglePreview(Common.ImageProcessing.Primitives.PresetSettings presetSettings);

    /// <summary>
    /// Add user-defined preset to db
    /// </summary>
    void AddUserPresetToStorage();

    /// <summary>
    /// Remove user-defined preset from db
    /// </summary>
    void RemoveUserPresetFromStorage();

    /// <summary>
    /// Update preset favorite status
    /// </summary>
    void UpdateFavorite(in bool value, DateTime date, double order);

    /// <summary>
    /// Update preset favorite order
    /// </summary>
    void UpdatePresetFavoriteOrder(double order);

    /// <summary>
    /// Update user preset order
    /// </summary>
    void UpdateUserPresetOrder(double order);

    /// <summary>
    /// Generates preset preview image
    /// </summary>
    void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, Common.ImageProcessing.Primitives.PresetSettings presetSettings,
        CancellationToken cancellationToken, bool isNeedUpdateInCache = false);

    /// <summary>
    /// Updates preset preview image
    /// </summary>
    void UpdatePreview(Common.ImageProcessing.Primitives.PresetSettings presetSettings, bool isNeedUpdateImage);

    /// <summary>
    /// Update name
    /// </summary>
    void UpdateName(string name);
}
