using System;
using System.Collections.Generic;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Enums;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using Common.ImageProcessing.Base.Edits;
using System.Windows.Media;
using System.Threading.Tasks;

namespace Common.Infrastructure.ImageProcessing.Layers
{
    /// <summary>
    /// Contract for one image layer: its edit collection, transform, opacity, blend mode and erase
    /// tools. Most changes are reported through the events below, not through return values.
    /// </summary>
    public interface ILayerModel
    {
        /// <summary>
        /// Gets the layer size.
        /// </summary>
        IntSize GetSize();

        /// <summary>
        /// Event is raised for a whole <c>ILayer</c> when any there are any changes in edit collection.
        /// </summary>
        event Action<IEnumerable<IEditModel>> EditsChanged;

        /// <summary>
        /// Event is raised when something of editing model inside <c>ToolModel</c> have changed.
        /// </summary>
        event Action EditCollectionChanged;

        /// <summary>
        /// Event is raised when current edit was removed from collection.
        /// </summary>
        event Action EditRemoved;

        /// <summary>
        /// Event is raised when all edits were removed from collection.
        /// </summary>
        event Action EditReseted;

        /// <summary>
        /// Event is raised when edits and Transform are reseted to their defaults.
        /// </summary>
        event Action Reset;

        /// <summary>
        /// Event is raised when transformation matrix data is changed.
        /// </summary>
        event Action<Matrix?> TransformChanged;

        /// <summary>
        /// Event is raised when current edit that was removed becomes active again.
        /// </summary>
        event Action EditResurrect;

        /// <summary>
        /// Event is raised when changing of parameters edits is completed.
        /// </summary>
        event Action<string> ParamRenderFinished;

        /// <summary>
        /// Event is to erase wires by ML
        /// </summary>
        event Action<ImageInpaintStatuses, string> EraseWiresRequested;

        /// <summary>
        /// Event is to erase dust by ML
        /// </summary>
        event Action<ImageInpaintStatuses, string> EraseDustRequested;

        /// <summary>
        /// Event is to erase masked area by ML
        /// </summary>
        event Action<ImageInpaintStatuses, string> EraseMaskedRequested;

        /// <summary>
        /// Event is raised when new adjustments were obtained using AutoDevelop
        /// </summary>
        event Action<string, string, Dictionary<string, List<IParameter>>> AutoDevelopObtained;
        
        /// <summary>
        /// IsEnabled is toggled through Enable and Disable.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// HasMask can be set directly through SetHasMask.
        /// </summary>
        bool HasMask { get; }

        /// <summary>
        /// Checks if <c>ILayer</c> is a base layer.
        /// </summary>
        bool IsBaseLayer { get; }

        /// <summary>
        /// Checks if effect has been changed and parameters cashing process is running.
        /// </summary>
        bool EffectRenderInProgress { get; }

        /// <summary>
        /// Checks if the raw mode is enabled during initial photo developing and layer.
        /// </summary>
        bool IsRawMode { get; }

        public bool IsMonochrome { get; }

        string Path { get; }

        LayerInfo LayerInfo { get; }

        /// <summary>
        /// Layer id
        /// </summary>
        string Id { get; }

        string Name { get; }

        bool IsNewLayer { get; }

        /// <summary>
        /// Returns the ID under which the adjustment layer's state is stored.
        /// </summary>
        string StoreAdjustmentLayerState();

        void RestoreAdjustmentLayerState(string stateId);

        /// <summary>
        /// These three flags relate to the erase mode started by BeginEraseModeOnLayer and ended by
        /// FinishEraseMode.
        /// </summary>
        bool IsErasing { get; }
        bool IsDustRemoving { get; }
        bool IsWiresRemoving { get; }

        string GetLayerFileName();

        /// <summary>
        /// Returns an array, so the caller gets a snapshot rather than a live view of the
        /// collection.
        /// </summary>
        IEditModel[] GetEdits();

        /// <summary>
        /// Creates a new edit and adds it to the collection.
        /// </summary>
        IEditModel CreateEdit(ToolDescription toolDescription);

        /// <summary>
        /// Removes all edits that are not active.
        /// </summary>
        void RemoveInactiveEdits();

        /// <summary>
        /// Removes the current edit.
        /// </summary>
        void RemoveCurrentEdit();

        /// <summary>
        /// Resets the current edit .
        /// </summary>
        void ResetCurrentEdit(bool raiseEvents);

        /// <summary>
        /// Stores a current edit.
        /// </summary>
        string StoreCurrentEdit();

        /// <summary>
        /// Resets the edit collection.
        /// </summary>
        void ResetEditCollection();

        /// <summary>
        /// Restores the edit collection from id.
        /// </summary>
        void RestoreEditCollection(string editCollectionId);

        /// <summary>
        /// Stores an edit collection.
        /// </summary>
        string StoreEditCollection();

        /// <summary>
        /// Restores the current edit from an id.
        /// </summary>
        Task<bool> RestoreCurrentEditAsync(string editId);

        /// <summary>
        /// Restores the current edit from an id.
        /// </summary>
        void ResurrectAndApplyEdit(string editId);

        /// <summary>
        /// Enables the current edit.
        /// </summary>
        void EnableCurrentEdit();

        /// <summary>
        /// Disables the current edit.
        /// </summary>
        void DisableCurrentEdit();

        /// <summary>
        /// Enable and Disable switch the whole layer. EnableCurrentEdit and DisableCurrentEdit
        /// switch only the current edit.
        /// </summary>
        void Enable();

        /// <summary>
        /// FlipHorizontally and FlipVertically take no arguments.
        /// </summary>
        void FlipHorizontally();

        void Disable();

        /// <summary>
        /// Takes MatrixData, while RaiseTransformChanged takes a WPF Matrix. The TransformChanged
        /// event carries a nullable Matrix, so handlers must cope with null.
        /// </summary>
        void SetTransform(MatrixData matrixData);

        /// <summary>
        /// Raises event about transform changed
        /// </summary>
        /// <param name="transform">new transform</param>
        void RaiseTransformChanged(Matrix transform);

        /// <summary>
        /// Sets up layer opacity.
        /// </summary>
        /// <param name="opacity">opacity for layer</param>
        void SetOpacity(float opacity);

        void FlipVertically();

        /// <summary>
        /// Gets layer current opacity
        /// </summary>
        float GetOpacity();

        /// <summary>
        /// The getter and setter are a pair for the layer's blend mode.
        /// </summary>
        void SetBlendMode(IMiplBlendMode miplBlendMode);

        IMiplBlendMode GetBlendMode();

        /// <summary>
        /// Reset, store and restore work on layer properties by string id. RestoreLayerProperties
        /// expects an id returned earlier by StoreLayerProperties.
        /// </summary>
        void ResetLayerProperties();

        string StoreLayerProperties();

        void RestoreLayerProperties(string storedLayerPropertiesId);

        bool HasDefaultProperties();

	    /// <summary>
	    /// Sets the scale mode. GetOriginalScaleMode is the matching getter.
	    /// </summary>
	    void SetAutoScale(ScaleMode scaleMode);
        
	    ScaleMode GetOriginalScaleMode();

        /// <summary>
        /// Sets one named parameter on one named effect. The optionalData argument is untyped.
        /// </summary>
        void SetEffectParameter(
            string effectName,
            string paramName, 
            float newValue,
            object optionalData);

        /// <summary>
        /// Batch form of SetEffectParameter: each tuple holds an effect name, a parameter name and
        /// a value.
        /// </summary>
        void SetEffectParameters(List<Tuple<string, string, float>> parameters);

        /// <summary>
        /// Gets the current edit.
        /// </summary>
        IEditModel GetCurrentEdit();

        /// <summary>
        /// Reports whether the layer has discarded edits.
        /// </summary>
        bool IsDiscardedEdits();

        /// <summary>
        /// Sets the current edit.
        /// </summary>
        void SetCurrentEdit(IEditModel edit);

        /// <summary>
        /// Gets parameters of current edit.
        /// </summary>
        /// <returns>Parameters of kind:
        /// <para>key: effect name,</para>
        /// <para>value: collection of effect parameters.</para></returns>
        Dictionary<string, List<IParameter>> GetParametersForCurrentEdit();

        /// <summary>
        /// Gets parameters of the specified edit.
        /// </summary>
        /// <returns>Parameters of kind:
        /// <para>key: effect name,</para>
        /// <para>value: collection of effect parameters.</para></returns>
        Dictionary<string, List<IParameter>> GetEditParameters(string editId);

        /// <summary>
        /// Returns nothing; results arrive through the AutoDevelopObtained event.
        /// </summary>
        void ObtainAutoDevelopParameters();

        /// <summary>
        /// GetTransform returns the current transform; GetDefaultTransform returns the one used on
        /// reset.
        /// </summary>
        MatrixData GetTransform();

        MatrixData GetDefaultTransform();

        /// <summary>
        /// Lets callers raise EditsChanged on demand.
        /// </summary>
        void RaiseEditsChanged();
        void SetHasMask(bool hasMask);
        bool GetCurrentEditHasMask();

        /// <summary>
        /// Indicates whether the current edit is discardable.
        /// </summary>
        bool GetCurrentEditHasDefaultParameters();

        /// <summary>
        /// Indicates whether the specified edit is discardable.
        /// </summary>
        bool GetEditHasDefaultParameters(string editId);
        /// <summary>
        /// Starts erase mode. It is meant to be paired with FinishEraseMode, and the Erase and
        /// Restore calls fall between them.
        /// </summary>
        void BeginEraseModeOnLayer();

        /// <summary>
        /// Calls method EraseWires from MIPL
        /// </summary>
        void EraseWires();

        /// <summary>
        /// Calls method EraseDust from MIPL
        /// </summary>
        void EraseDust();

        /// <summary>
        /// Calls method EraseMasked from MIPL
        /// </summary>
        void EraseMasked();

        /// <summary>
        /// Calls method RestoreMasked from MIPL
        /// </summary>
        void RestoreMasked();

        /// <summary>
        /// Ends the erase mode started by BeginEraseModeOnLayer.
        /// </summary>
        void FinishEraseMode();

        /// <summary>
        /// Resets the edits, a separate member from ResetEditCollection and ResetCurrentEdit.
        /// </summary>
        void ResetEdits();
    }
}
