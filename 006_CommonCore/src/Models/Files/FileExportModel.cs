/*
 * Enables an export command only while the navigation manager reports one of nine project or
 * editor modules as current. Concrete export commands derive from this class and inherit this
 * check.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Files
{
    public abstract class FileExportModel : CommandMediator
    {
        public override bool CanExecute()
        {
            NavigationToViewEnum curModule = NavigationManager.Instance.GetCurrentModule();
            bool res = false;
            // Any module not named here leaves res false, so the command stays disabled.
            if (curModule == NavigationToViewEnum.Projects ||
                curModule == NavigationToViewEnum.AdjustEditor ||
                curModule == NavigationToViewEnum.StylesEditor ||
                curModule == NavigationToViewEnum.CopyStyles ||
                curModule == NavigationToViewEnum.LayersEditor ||
                curModule == NavigationToViewEnum.AiSkiesEditor ||
                curModule == NavigationToViewEnum.CropEditor ||
                curModule == NavigationToViewEnum.RotateEditor ||
                curModule == NavigationToViewEnum.AdjustWithPresetEditor)
            {
                res = true;
            }
            return res;
        }
    }
}
