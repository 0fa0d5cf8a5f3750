/*
 * Colors provider that App returns; it adds nothing to CommonColorsProvider.
 */
using System.Windows;
using Common.UserControls.Colors;
using Common.UserControls.Extensions;

namespace Sydalin4.Styles
{
    public class L4ColorsProvider : CommonColorsProvider
    {
    }
}
