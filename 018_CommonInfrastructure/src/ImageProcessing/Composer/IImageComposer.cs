using System.Collections.Generic;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing.Layers;

namespace Common.Infrastructure.ImageProcessing.Composer;

/// <summary>
/// The layered image being edited: its layers, the current layer, drawing sessions, and stored
/// states of masks, erases and edits that history can restore by ID.
/// </summary>
public interface IImageComposer
{
    string ImageGuid { get; }

    bool IsImageTutorial { get; }

    bool IsDrawingActive { get; }

    ILayerModel CurrentLayer { get; }

    IReadOnlyList<ILayerModel> GetLayers();

    ILayerModel GetLayerById(string layerId);

    void SetCurrentLayer(ILayerModel layer);

    void ApplyWhitePreset(string uuid, PresetSettings settings, string name, IReadOnlyList<string> lockedTools);

    void ApplyWhitePreset(PresetSettings settings, IReadOnlyList<string> lockedTools);

    void QuickPreviewOn();

    void QuickPreviewOff();

    void BeginDrawingForLayer(string layerId);

    void BeginDrawingForEdit(string editId, string layerId);

    void BeginDrawingForEffectMask(string editId, string layerId, int maskIndex);

    void FinishDrawing();

    void CancelTiledRender(string layerId);

    void CancelBackgroundRemove();

    void ResetCurrentEdit(string layerId);

    void RemoveCurrentEdit();

    void SaveAdjustmentLayerToHistory(string layerId);

    void RecordRestoreEdit(string editStateId);

    void RecordRestoreEditFully(string editId, string initStoreEditId, bool discardChanges, System.Action<string> updateAction, string toolName);

    /// <summary>
    /// Returns the ID under which the current mask is stored.
    /// </summary>
    string StoreMask();

    /// <summary>
    /// Returns the ID under which the current erase is stored.
    /// </summary>
    string StoreErase();

    void RestoreMask(string maskId);

    void RestoreErase(string eraseId);

    void RestoreCloneAndStamp(string cloneId);

    void SetClonePoint(Offset clonePoint);

    void SetStampPoint(Offset stampPoint);

    void DumpState(bool isFull);
}
