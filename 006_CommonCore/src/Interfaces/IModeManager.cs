/*
 * Declares two async mode checks: one general, and one that takes a filter type.
 */
using Common.Infrastructure.Enums;
using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
    public interface IModeManager
    {
        Task ChangeModeIfNeedAsync( FilterType filterType );
        Task ChangeModeIfNeedAsync();
    }
}
