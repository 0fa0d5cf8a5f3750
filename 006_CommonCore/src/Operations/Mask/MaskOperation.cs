/*
 * Mask commands, each aimed at one layer: clear, copy, fill, invert, paste, remove and show in
 * result. There are also commands for the mask feather and density settings and for forcing those
 * to be applied. Each command stores its arguments and forwards them to a single
 * IProcessingExtended call, which is skipped when the manager is null. The
 * ProcessingOperationWaitable<bool> commands always return true, so the result carries no success
 * information.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Mask
{
    public class ClearMaskOperation : ProcessingOperationWaitable<bool>
    {
        private uint LayerID { get; set; }

        public ClearMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.ClearMask(LayerID);
            return true;
        }
    }

    /// <summary>
    /// Copy and paste each take only a layer id. The command carries no mask data itself and leaves
    /// holding the copied mask to the manager.
    /// </summary>
    internal class CopyMaskOperation : ProcessingOperationWaitable<bool>
    {
        private uint LayerID { get; set; }

        public CopyMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.CopyMask(LayerID);
            return true;
        }
    }

    internal class FillMaskOperation : ProcessingOperation
    {
        private uint LayerID { get; set; }

        public FillMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.FillMask(LayerID);
        }
    }

    /// <summary>
    /// Takes no arguments and asks the manager to apply the density and feather settings now. The
    /// result is always true.
    /// </summary>
    internal class ForceDensityFeatherApplyingOperation : ProcessingOperationWaitable<bool>
    {
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.ForceDensityFeatherApplying();
            return true;
        }
    }

    internal class InvertMaskOperation : ProcessingOperation
    {
        private uint LayerID { get; set; }

        public InvertMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.InvertMask(LayerID);
        }
    }

    internal class PasteMaskOperation : ProcessingOperationWaitable<bool>
    {
        private uint LayerID { get;  set; }

        public PasteMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.PasteMask(LayerID);
            return true;
        }
    }

    public class RemoveMaskOperation : ProcessingOperationWaitable<bool>
    {
        private uint LayerID { get; set; }

        public RemoveMaskOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.RemoveMask(LayerID);
            return true;
        }
    }

    internal class SetMaskSettingOperation : ProcessingOperationWaitable<bool>
    {
        private MaskSettingWrapper Setting { get; set; }

        public SetMaskSettingOperation(MaskSettingWrapper setting)
        {
            // Copies only Feather and Density into a new wrapper, so later changes to the caller's
            // object are not sent. The setting passed in must be non-null.
            Setting = new MaskSettingWrapper {Feather = setting.Feather, Density = setting.Density};
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.SetMaskSetting(Setting);
            return true;
        }
    }

    /// <summary>
    /// Asks the manager to show one layer's mask in the result, passing only the layer id.
    /// </summary>
    public class ShowMaskLayerInResultOperation : ProcessingOperation
    {
        private uint LayerID { get; set; }

        public ShowMaskLayerInResultOperation(uint layerID)
        {
            LayerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ShowMaskLayerInResult(LayerID);
        }
    }
}
