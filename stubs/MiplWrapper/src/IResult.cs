// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a call result with its log entries.
using System.Collections.Generic;

namespace MiplWrapper
{
    public interface IResult<T>
    {
        IResult<T> AddPayload(string key, string value);
        IResult<T> AddPayload<U>(string key, U value);
        IResult<T> AddPayload(ILogPayload payload);
        IResult<T> AddPayload(IEnumerable<ILogPayload> payload);
        T GetData();
        IEnumerable<ILogPayload> GetPayload();
        string Report();
        IResult<T> SetResult(T data);
        IResult<T> SetResult(IResult<T> result);
    }
}
