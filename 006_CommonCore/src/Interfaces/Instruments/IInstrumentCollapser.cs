using Common.Infrastructure.Interfaces.Instruments;
using System;
using System.Threading.Tasks;

namespace Common.Core.Interfaces.Instruments
{
    /// <summary>
    /// Instrument collapser
    /// </summary>
    public interface IInstrumentCollapser : ICurrentInstrumentStorage
    {
        /// <summary>
        /// Is busy
        /// </summary>
        bool IsBusy
        { get; }

        /// <summary>
        /// Collapse started
        /// </summary>
        event Action CollapseStarted;

        /// <summary>
        /// Collapse last expanded item
        /// </summary>
        Task CollapseLastExpandedAsync(ICollapsible currentExpanded = null);

        /// <summary>
        /// Reset current item.
        /// </summary>
        void ResetCurrent();

        /// <summary>
        /// Collapse last expanded item.
        /// </summary>
        void FastCollapseLastExpanded();

        /// <summary>
        /// Start collapse process
        /// </summary>
        void StartCollapse();
    }
}
