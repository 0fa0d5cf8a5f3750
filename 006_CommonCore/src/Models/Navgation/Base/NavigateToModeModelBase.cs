/*
 * Base for commands that switch the application to another module through the NavigationManager
 * singleton; Navigate forwards the target unchanged.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Base;

namespace Common.Core.Models.Navgation.Base
{
    public class NavigateToModeModelBase : CommandMediator
    {
        public virtual void Navigate(NavigationToViewEnum target)
        {
            NavigationManager.Instance.NavigateToModule(target);
        }

        /// <summary>
        /// Navigation is allowed only away from one of the image-editing modules in the switch
        /// below, and never to the module already shown. For example, Crop to Brush is allowed,
        /// while Brush to Brush is refused, and so is any move from a module outside the list.
        /// </summary>
        public virtual bool CanNavigateToModule(NavigationToViewEnum target)
        {
            var current = NavigationManager.Instance.GetCurrentModule();
            if (current == target)
            {
                return false;
            }

            var isImageModule = false;
            switch (current)
            {
                case NavigationToViewEnum.Move:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.Gradient:
                case NavigationToViewEnum.Radial:
                case NavigationToViewEnum.Key:
                case NavigationToViewEnum.BinaryKey:
                case NavigationToViewEnum.Outline:
                case NavigationToViewEnum.Paste:
                case NavigationToViewEnum.Quilt:
                case NavigationToViewEnum.PhotoshopLayerStyle:
                    isImageModule = true;
                    break;
            }

            return isImageModule;
        }
    }
}
