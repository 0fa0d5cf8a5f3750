/*
 * Pairs a CrashType key with a value and turns it into a string-keyed pair for crash logging. The
 * key is the enum member's Description text, or its name when it has none.
 */
using System.Collections.Generic;
using Common.Infrastructure.Common.Extensions;

namespace Common.Infrastructure.Common.CrashLogging
{
    public class ExceptionTag
    {
        public CrashType Key { get; private set; }
        public object Value { get; private set; }

        public ExceptionTag(CrashType key, string value)
        {
            Key = key;
            Value = value;
        }
        
        public KeyValuePair<string, object> ToKeyValuePair()
        {
            return new KeyValuePair<string, object>
            (
                key: Key.GetDescription(),
                value: Value
            );
        }
    }
}
