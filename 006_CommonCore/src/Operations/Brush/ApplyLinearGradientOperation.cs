/*
 * Queues a linear gradient for the processing manager. The constructor copies the caller's
 * settings into a private instance, and Execute later passes that copy and the preview flag to
 * ApplyLinearGradient. A null manager makes Execute do nothing.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class ApplyLinearGradientOperation : ProcessingOperation
    {
        #region Properties
        private bool IsPreview
        {
            get;
            set;
        }

        private LinearGradientSettingWrapper Setting
        {
            get;
            set;
        }
        #endregion

        #region Ctor
        public ApplyLinearGradientOperation(LinearGradientSettingWrapper setting, bool isPreview)
        {
            // Only BlendDistance, CenterPoint, DoSubtract and RotationRadians are carried over
            // into a new object, so the operation keeps the values they had at construction time.
            Setting = new LinearGradientSettingWrapper();
            Setting.BlendDistance = setting.BlendDistance;
            Setting.CenterPoint = setting.CenterPoint;
            Setting.DoSubtract = setting.DoSubtract;
            Setting.RotationRadians = setting.RotationRadians;

            IsPreview = isPreview;
        }
      
        #endregion

        #region Overrides
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.ApplyLinearGradient(Setting, IsPreview);
            }
        }
        #endregion
    }
}
