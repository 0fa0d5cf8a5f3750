/*
 * Runs a generative request asynchronously and returns a GenApiResponse; the CancellationToken
 * lets callers request cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Web.Models;

namespace Common.Web.Licensing
{
    public interface IGenerativeApi
    {
        Task<GenApiResponse> GetGenerativeResultAsync(GenApiRequest request, CancellationToken cancellationToken);
    }
}
