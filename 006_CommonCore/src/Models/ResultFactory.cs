/*
 * Creates a fresh, empty Result<T> on each call.
 */
using MiplWrapper;

namespace Common.Core.Models
{
    public class ResultFactory : IResultFactory
    {
        public IResult<T> CreateResult<T>()
        {
            return new Result<T>();
        }
    }
}
