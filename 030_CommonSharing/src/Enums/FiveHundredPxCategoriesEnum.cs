/*
 * Lists 500px photo categories whose integer values are uploaded as the category id. Members count
 * from 0 up to UrbanExploration at 27; Aerial is pinned to 29 and Night follows at 30, so 28 has
 * no member.
 */
using System.ComponentModel;

namespace Common.Sharing.Enums
{
    public enum FiveHundredPxCategoriesEnum
    {
        Uncategorized,
        Celebrities,
        Film,
        Journalism,
        Nude,
        /// <summary>
        /// Multiword members carry a spaced display text here.
        /// </summary>
        [Description("Black and White")]
        BlackAndWhite,
        [Description("Still Life")]
        StillLife,
        People,
        Landscapes,
        [Description("City and Architecture")]
        CityAndArchitecture,
        Abstract,
        Animals,
        Macro,
        Travel,
        Fashion,
        Commercial,
        Concert,
        Sport,
        Nature,
        [Description("Performing Arts")]
        PerformingArts,
        Family,
        Street,
        Underwater,
        Food,
        [Description("Fine Art")]
        FineArt,
        Wedding,
        Transportation,
        [Description("Urban Exploration")]
        UrbanExploration,
        Aerial = 29,
        Night
    }
}
