using System.Collections.Generic;
using MiplWrapper;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Фабрика упаковки данных в объекты миплинга
    /// </summary>
    public interface IEffectParameterFactory
    {
        /// <summary>
        /// Packs the effect with this identifier into engine parameters.
        /// </summary>
        List<IMiplParameter> GetEffectParameters(string identifierEffect);
    }
}
