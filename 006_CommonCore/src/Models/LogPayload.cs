/*
 * A get-only key/value pair used as a log entry. Either value may be null.
 */
using MiplWrapper;

namespace Common.Core.Models
{
    public class LogPayload : ILogPayload
    {
        public LogPayload(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Value { get; }
        public string Key { get; }
    }
}
