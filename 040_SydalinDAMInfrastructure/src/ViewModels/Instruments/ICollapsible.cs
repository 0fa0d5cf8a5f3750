/*
 * Describes a view model that reports whether it is collapsed and expands or collapses
 * asynchronously.
 */
using System.Threading.Tasks;

namespace Sydalin.DAM.Infrastructure.ViewModels.Instruments
{
    public interface ICollapsible
    {
        bool IsCollapsed { get; }

        Task ExpandAsync();

        Task CollapseAsync();
    }
}
