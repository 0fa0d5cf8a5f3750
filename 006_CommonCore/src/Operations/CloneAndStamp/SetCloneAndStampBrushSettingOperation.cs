/*
 * Sends brush settings to the clone-and-stamp manager. The constructor copies them into a private
 * instance, and SetCloneAndStampBrushSetting is called only when CanExecute passes. The result is
 * always true.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class SetCloneAndStampBrushSettingOperation : CloneAndStampOperationBase<bool>
    {
        #region Properties
        private BrushSettingWrapper Setting
        {
            get;
        }
        #endregion

        #region Ctor

        public SetCloneAndStampBrushSettingOperation(BrushSettingWrapper setting)
        {
            // Only Opacity, Radius and Softness are copied into a new object, so the operation is
            // unaffected by later edits to the caller's settings.
            Setting = new BrushSettingWrapper();
            Setting.Opacity = setting.Opacity;
            Setting.Radius = setting.Radius;
            Setting.Softness = setting.Softness;
        }

        #endregion

        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.SetCloneAndStampBrushSetting(Setting);
            }

            return true;
        }

        #endregion        
    }
}
