/*
 * Memberless class implementing the memberless smart-filter name converter interface.
 */
using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Converters
{
    public class DAMSmartFilterNameConverter : ISmartFilterNameConverter
    {
    }
}
