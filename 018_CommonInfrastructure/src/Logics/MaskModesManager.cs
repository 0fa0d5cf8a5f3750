/*
 * Keeps a single remembered mask mode. NavigateToMode records it and then asks NavigationManager
 * to switch, and NavigateToActualMode switches back to it. IsMaskMode is the list of modes that
 * NavigationManager treats as brush mode.
 */
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Remembers the mask mode chosen last, so a layer switch can return to it.
    /// </summary>
    public class MaskModesManager
    {
        private static MaskModesManager _instance;
        /// <summary>
        /// Until a mode is chosen, NavigateToActualMode goes to the brush mask.
        /// </summary>
        private NavigationToViewEnum _actualMode = NavigationToViewEnum.BrushMask;

        public static MaskModesManager Instance => _instance ??= new MaskModesManager();

        public void NavigateToMode(NavigationToViewEnum mode)
        {
            // The mode is stored before navigating, so it is kept even if NavigationManager
            // ignores the switch while locked by licence.
            _actualMode = mode;
            NavigationManager.Instance.NavigateToModule(mode);
        }

        public void NavigateToActualMode()
        {
            NavigationManager.Instance.NavigateToModule(_actualMode);
        }

        public void SetLuminosityMask(uint idLayout)
        {
            NavigateToMode(NavigationToViewEnum.LuminosityMask);
        }

        /// <summary>
        /// NavigationManager.IsBrushMode and IsInExtendedToolsMode depend on this list, so a mode
        /// added here also counts as a brush mode there.
        /// </summary>
        public bool IsMaskMode(NavigationToViewEnum mode)
        {
            switch (mode)
            {
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.BrushMode:
                case NavigationToViewEnum.BrushMask:
                case NavigationToViewEnum.Gradient:
                case NavigationToViewEnum.GradientMask:
                case NavigationToViewEnum.GradientMaskMode:
                case NavigationToViewEnum.Radial:
                case NavigationToViewEnum.RadialMask:
                case NavigationToViewEnum.RadialMaskMode:
                case NavigationToViewEnum.LuminosityMask:
                case NavigationToViewEnum.MaskLuminosityMode:
                case NavigationToViewEnum.Segmentation:
                case NavigationToViewEnum.Object:
                    return true;
                default:
                    return false;
            }
        }
    }
}
