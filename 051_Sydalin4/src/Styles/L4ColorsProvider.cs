/*
 * Defines a colors provider that inherits CommonColorsProvider unchanged.
 */
using Common.UserControls.Colors;

namespace Sydalin4.Styles
{
    public class L4ColorsProvider: CommonColorsProvider
    {
         
    }
}
