/*
 * Carries a value plus an ordered list of key/value log entries. Every setter returns the same
 * instance so calls can be chained. The list is created on first access through GetPayloads.
 */
using System.Collections.Generic;
using System.Linq;
using MiplWrapper;

namespace Common.Core.Models
{
    public class Result<T> : IResult<T>
    {
        private T _data;
        private List<ILogPayload> _payloads;

        public IResult<T> AddPayload(string key, string value)
        {
            this.GetPayloads().Add(new LogPayload(key, value));
            return this;
        }

        /// <summary>
        /// The value is stored as its ToString() text, and a null value is stored as a null string.
        /// </summary>
        public IResult<T> AddPayload<U>(string key, U value)
        {
            this.GetPayloads().Add(new LogPayload(key, value?.ToString()));
            return this;
        }

        public IResult<T> AddPayload(ILogPayload payload)
        {
            this.GetPayloads().Add(payload);
            return this;
        }

        public IResult<T> AddPayload(IEnumerable<ILogPayload> payload)
        {
            this.GetPayloads().AddRange(payload);
            return this;
        }

        public T GetData()
        {
            return _data;
        }

        public IEnumerable<ILogPayload> GetPayload()
        {
            return GetPayloads();
        }

        public string Report()
        {
            // For example, the entries ("a", "1") and ("b", "2") give "a: 1,b: 2". An empty list
            // gives an empty string.
            return string.Join(",",
                this.GetPayloads().Select(i => i.Key + ": " + i.Value));
        }

        public IResult<T> SetResult(T data)
        {
            _data = data;
            return this;
        }

        /// <summary>
        /// Copies the other result's data and appends its entries after the existing ones. A null
        /// argument leaves this result untouched.
        /// </summary>
        public IResult<T> SetResult(IResult<T> result)
        {
            if (result != null)
            {
                _data = result.GetData();
                this.AddPayload(result.GetPayload());
            }

            return this;
        }
        private List<ILogPayload> GetPayloads()
        {
            return _payloads ?? (_payloads = new List<ILogPayload>());
        }
    }
}
