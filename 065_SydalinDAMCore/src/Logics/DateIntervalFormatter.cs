/*
 * Memberless class implementing the memberless date interval formatter interface.
 */
using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Logics
{
    public class DateIntervalFormatter : IDateIntervalFormatter
    {
    }
}
