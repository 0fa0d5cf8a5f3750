/*
 * Exposes the currently active instrument model through a getter only, with no way to set it here.
 */
using Common.Infrastructure.Interfaces.Instruments;

namespace Common.Core.Interfaces.Instruments
{
    public interface ICurrentInstrumentStorage
    {
        /// <summary>
        /// Gets current instrument.
        /// </summary>
        IInstrumentModel CurrentInstrument
        { get; }
    }
}
