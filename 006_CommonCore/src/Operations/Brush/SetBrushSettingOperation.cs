/*
 * Sends brush settings to the processing manager. The constructor copies them into a private
 * instance, and Execute passes that copy to SetBrushSetting when the manager is not null.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class SetBrushSettingOperation : ProcessingOperation
    {
        #region Properties
        private BrushSettingWrapper Setting
        {
            get;
            set;
        }
        #endregion

        #region Ctor
        public SetBrushSettingOperation(BrushSettingWrapper setting)
        {
            // Only Opacity, Radius and Softness are copied into a new object, so later changes to
            // the caller's object do not reach this operation.
            Setting = new BrushSettingWrapper();
            Setting.Opacity = setting.Opacity;
            Setting.Radius = setting.Radius;
            Setting.Softness = setting.Softness;
        }
        
        #endregion

        #region Overrides
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetBrushSetting(Setting);
            }          
        }
        #endregion
    }
}
