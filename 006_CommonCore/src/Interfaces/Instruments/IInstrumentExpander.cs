using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Instruments
{
    /// <summary>
    /// Instrument expander interface
    /// </summary>
    public interface IInstrumentExpander
    {
        /// <summary>
        /// For first time an instrument expended
        /// when double click an instrument.
        /// </summary>
        Task<bool> TryExpandAsync(FilterType filterType);
    }
}
