/*
 * Decides whether to leave the current module for the Edit view. It reads the current module from
 * the navigation manager and, when a change is needed, awaits navigation to Edit. The
 * parameterless check leaves only Masking, Brush and Luminosity. The filter-type check leaves a
 * fixed list of modules as they are. For any other module, it moves to Edit only if that module
 * differs from the one the filter type maps to.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;
using System.Threading.Tasks;

namespace Common.Core.Managers
{
    public class ModeManager : IModeManager
    {
        private readonly INavigationManager _navigationManager;

        public ModeManager( INavigationManager navigationManager )
        {
            _navigationManager = navigationManager;
        }

        public async Task ChangeModeIfNeedAsync()
        {
            var needChange = false;
            var activeModuleMode = _navigationManager.GetCurrentModule();

            switch (activeModuleMode)
            {
                case NavigationToViewEnum.Masking:
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.Luminosity:
                    needChange = true;
                    break;
            }

            if (needChange )
            {
                await _navigationManager.NavigateToModuleAsync( NavigationToViewEnum.Edit );
            }
        }

        public async Task ChangeModeIfNeedAsync(FilterType filterType)
        {
            var needChange = false;
            var activeModuleMode = _navigationManager.GetCurrentModule();

            switch (activeModuleMode)
            {
                case NavigationToViewEnum.Edit:
                case NavigationToViewEnum.Tonecurve:
                case NavigationToViewEnum.Selective:
                case NavigationToViewEnum.Spot:
                case NavigationToViewEnum.Text:
                case NavigationToViewEnum.Color:
                case NavigationToViewEnum.Adjustment:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Watermark:
                case NavigationToViewEnum.Frames:
                case NavigationToViewEnum.Layers:
                    break;
                // Example: current module Brush with FilterType.Brush maps to Brush, so nothing
                // happens. Brush with FilterType.Luminosity maps to Luminosity, which differs, so
                // it navigates to Edit. Masking never matches, because the mapping yields only
                // Luminosity, Brush or Edit.
                default:
                    if ( GetNavigationToViewEnumByFilterType(filterType) != activeModuleMode )
                    {
                        needChange = true; 
                    }
                    break;
            }

            if( needChange )
            {
                await _navigationManager.NavigateToModuleAsync( NavigationToViewEnum.Edit );
            }
        }

        /// <summary>
        /// Only the Luminosity and Brush filters have a module of their own; every other filter
        /// type maps to Edit.
        /// </summary>
        private NavigationToViewEnum GetNavigationToViewEnumByFilterType(FilterType filterType)
        {
            var result = NavigationToViewEnum.Edit;

            switch (filterType)
            {
                case FilterType.Luminosity: result = NavigationToViewEnum.Luminosity; break;
                case FilterType.Brush: result = NavigationToViewEnum.Brush; break;

                default:
                    break;
            }

            return result;
        }
    }
}
