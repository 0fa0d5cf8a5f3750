/*
 * Supplies a fixed list of the navigation views in which panels are hidden. L3InjectionModel
 * registers it as a singleton, so all consumers read the same list.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;

namespace Sydalin.DAM.AppBase
{
    internal class L3PanelsVisibilitySettings : IPanelsVisibilitySettings
    {
        /// <summary>
        /// Eleven views, built once per instance in the property initializer.
        /// </summary>
        public List<NavigationToViewEnum> ModesToHidePanels { get; } = new List<NavigationToViewEnum>
        {
            NavigationToViewEnum.GalleryView,
            NavigationToViewEnum.ImageView,
            NavigationToViewEnum.MyWorkView,
            NavigationToViewEnum.MuseumPieceView,
            NavigationToViewEnum.RawContrastView,
            NavigationToViewEnum.TimelineView,
            NavigationToViewEnum.NodeSelectorView,
            NavigationToViewEnum.ToCatalogView,
            NavigationToViewEnum.ToInsightsView,
            NavigationToViewEnum.ToCalendarsView,
            NavigationToViewEnum.ToMyWorkView
        };
    }
}
