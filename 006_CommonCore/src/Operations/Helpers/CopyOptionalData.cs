using System;
using Common.Infrastructure.Enums;

namespace Common.Core.Operations.Helpers
{
    /// <summary>
    /// Copies an effect's optional data so that the copy can be changed apart from the source.
    /// </summary>
    public static class CopyOptionalData
    {
        public static object Copy(object optionalData, OptionalDataTypes dataType)
        {
            if (dataType == OptionalDataTypes.None || optionalData is string)
            {
                return optionalData;
            }

            return optionalData is ICloneable cloneable ? cloneable.Clone() : optionalData;
        }
    }
}
