using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using MiplWrapper;

namespace Common.Core.Models.Filters
{
    /// <summary>
    /// Asks the engine for the parameters of an effect by its identifier.
    /// </summary>
    public class EffectParameterFactory : IEffectParameterFactory
    {
        private readonly MiplEffectFactory _effectFactory = new MiplEffectFactory();

        public List<IMiplParameter> GetEffectParameters(string identifierEffect)
        {
            return _effectFactory.GetEffectParameters(identifierEffect);
        }
    }
}
