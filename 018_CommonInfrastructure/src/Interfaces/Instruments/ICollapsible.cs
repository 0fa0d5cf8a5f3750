/*
 * A collapsible panel tied to an instrument model. Expand and collapse can be awaited,
 * FastCollapse runs synchronously, and AnimationFinished notifies listeners.
 */
using System;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Instruments
{
    public interface ICollapsible
    {
        IInstrumentModel InstrumentModel { get; }
        bool IsCollapsed { get; }
        bool IsExpandInProgress { get; }
        event Action AnimationFinished;
        Task ExpandAsync();
        Task CollapseAsync();
        void FastCollapse();
    }
}
