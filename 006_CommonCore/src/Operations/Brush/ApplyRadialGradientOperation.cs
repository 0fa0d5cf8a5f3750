/*
 * Queues a radial gradient for the processing manager. The constructor copies the caller's
 * settings into a private instance, and Execute later passes that copy and the preview flag to
 * ApplyRadialGradient. When the manager is null, Execute returns without doing anything.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class ApplyRadialGradientOperation : ProcessingOperation
    {
        #region Properties
        private bool IsPreview
        {
            get;
            set;
        }

        private RadialGradientSettingWrapper Setting
        {
            get;
            set;
        }
        #endregion

        #region Ctor
        public ApplyRadialGradientOperation(RadialGradientSettingWrapper setting, bool isPreview)
        {
            // Six values are copied into a new object: aspect ratio, center, invert flag, inner
            // and outer radius, and rotation. The operation therefore keeps the values from the
            // moment it was built.
            Setting = new RadialGradientSettingWrapper();
            Setting.AxesAspectRatio = setting.AxesAspectRatio;
            Setting.CenterPoint = setting.CenterPoint;
            Setting.DoInvert = setting.DoInvert;
            Setting.InnerRadius = setting.InnerRadius;
            Setting.OuterRadius = setting.OuterRadius;
            Setting.RotationRadians = setting.RotationRadians;

            IsPreview = isPreview;
        }
        
        #endregion

        #region Overrides
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.ApplyRadialGradient(Setting, IsPreview);
            }
        }
        #endregion
    }
}
