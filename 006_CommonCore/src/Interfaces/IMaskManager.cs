using System;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Interface for mask manager.
    /// </summary>
    public interface IMaskManager
    {
        /// <summary>
        /// Event occurs when mask values changed from history (feather, expand, density).
        /// </summary>
        event Action<(float, float, float)> HistoryValueChanged;

        /// <summary>
        /// Clear mask.
        /// </summary>
        void ClearMask();

        /// <summary>
        /// Invert mask.
        /// </summary>
        void InvertMask();

        /// <summary>
        /// Fill mask.
        /// </summary>
        void FillMask();

        /// <summary>
        /// Sets mask visibility.
        /// </summary>
        /// <param name="showMask">Show mask.</param>
        void SetShowMask(bool showMask);

        /// <summary>
        /// Can paste mask.
        /// </summary>
        /// <returns>True if mask can be pasted.</returns>
        bool CanPasteMask();

        /// <summary>
        /// Can execute mask actions.
        /// </summary>
        /// <returns>True if mask actions can be executed.</returns>
        bool CanExecuteMaskActions();

        /// <summary>
        /// Copy mask.
        /// </summary>
        void CopyMask();

        /// <summary>
        /// Paste mask.
        /// </summary>
        void PasteMask();

        /// <summary>
        /// Raise mask changed.
        /// </summary>
        void RaiseMaskChanged();

        /// <summary>
        /// Sets mask feather.
        /// </summary>
        /// <param name="feather">Feather.</param>
        /// <param name="previousFeather">Previous feather.</param>
        /// <param name="expand">Expand.</param>
        /// <param name="density">Density.</param>
        /// <param name="saveToHistory">Save to history.</param>
        void SetMaskFeather(float feather, float previousFeather, float expand, float density, bool saveToHistory = false);

        /// <summary>
        /// Sets mask expand.
        /// </summary>
        /// <param name="feather">Feather.</param>
        /// <param name="expand">Expand.</param>
        /// <param name="previousExpand">Previous expand.</param>
        /// <param name="density">Density.</param>
        /// <param name="saveToHistory">Save to history.</param>
        void SetMaskExpand(float feather, float expand, float previousExpand, float density, bool saveToHistory = false);

        /// <summary>
        /// Gets mask settings for layer.
        /// </summary>
        /// <returns>Mask settings.</returns>
        MaskSettings GetMaskSettingForLayer();

        /// <summary>
        /// Gets mask settings for edit.
        /// </summary>
        /// <param name="editId">Edit id.</param>
        /// <returns>Mask settings.</returns>
        MaskSettings GetMaskSettingForEdit(string editId);
    }
}
