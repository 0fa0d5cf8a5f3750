/*
 * Rebuilds a layer's mask by replaying recorded strokes. It resets the brush, sets the layer's
 * stored mask, and then replays each recorded stroke on a new brush controller. Stroke data and
 * density come from the history object.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Sydalin.Core.Models.Mask;
using BrushStroke = Sydalin.Core.Models.Mask.BrushStroke;

namespace Common.Core.Operations.Brush
{
    internal class SetMaskFromStrokesOperation : ProcessingOperation
    {
        private readonly MaskHistoryInfo _maskHistoryInfo;
        private readonly ILayout _currentLayout;

        public SetMaskFromStrokesOperation(ILayout currentLayout, MaskHistoryInfo maskHistoryInfo)
        {
            _currentLayout = currentLayout;
            _maskHistoryInfo = maskHistoryInfo;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            // Set a blank mask
            operationManager?.ResetBrush();
            operationManager?.SetMask(_currentLayout.ID, _currentLayout.Mask);

            // When the history is null or empty, no controller is created and no strokes are
            // replayed. Only the reset, the mask set and the final reset happen.
            if (_maskHistoryInfo != null && !_maskHistoryInfo.IsEmpty())
            {
                operationManager?.CreateMiplBrushController(_currentLayout.ID);
                foreach (BrushStroke brushStroke in _maskHistoryInfo.BrushStrokes)
                {
                    // Each stroke runs in a fixed order: its own settings, then its mode, then
                    // StartBrush, its points and FinishBrush. Strokes are replayed in the order
                    // the history lists them.
                    operationManager?.SetBrushSetting(brushStroke.BrushSettings);
                    operationManager?.SetBrushMode(brushStroke.Mode);

                    operationManager?.StartBrush();
                    operationManager?.Stroke(brushStroke.Points);
                    operationManager?.FinishBrush();
                }

                // Density is applied once, after all strokes, and only when mask settings are
                // present.
                if (_maskHistoryInfo.MaskSettings != null)
                {
                    MaskSettingWrapper maskSetting = new MaskSettingWrapper() { Density = _maskHistoryInfo.MaskSettings.Density };
                    operationManager?.SetMaskSetting(maskSetting);
                }
            }

            // The brush is reset again at the end, on both the empty path and the replay path.
            operationManager?.ResetBrush();
        }
    }
}
