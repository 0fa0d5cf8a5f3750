/*
 * Carries the new value of one develop parameter along with which parameter it is. Both are fixed
 * in the constructor.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.DevelopParametersChanged.
    /// </summary>
    public class DevelopParametersChangedParameters
    {
        public DevelopParametersChangedParameters(double value, DevelopParametersEnum type)
        {
            Value = value;
            Type = type;
        }

        public double Value { get; }
        public DevelopParametersEnum Type { get; }
    }
}
