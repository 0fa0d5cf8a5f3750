/*
 * Runs one generative request through the account API helper and wraps the outcome in a
 * GenApiResponse. When the checker reports offline, it returns ConnectionLost without calling
 * anything. When online, a missing token returns at once with a request for a new token. Otherwise
 * the prompt is trimmed, a first call submits the request, and its HTTP status chooses between
 * fetching the result and a fixed error.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.ARC;
using Common.Infrastructure.Extensions;
using Common.Web.DataModels.EvderiaAccount;
using Common.Web.Licensing;
using Common.Web.Models;

namespace Common.Web.Helpers
{
    public class GenerativeApiClient : IGenerativeApi
    {
        private const int MaxPromptLength = 256;

        private readonly ILicenseChecker _licenseChecker;
        private readonly EvderiaAPIHelper _evderiaAPIHelper;
        private readonly TokenProvider _tokenProvider;

        public GenerativeApiClient(ILicenseChecker licenseChecker, EvderiaAPIHelper evderiaAPIHelper, TokenProvider tokenProvider)
        {
            _licenseChecker = licenseChecker;
            _evderiaAPIHelper = evderiaAPIHelper;
            _tokenProvider = tokenProvider;
        }

        public async Task<GenApiResponse> GetGenerativeResultAsync(GenApiRequest request, CancellationToken cancellationToken)
        {
            // Default result, which is returned as-is when offline.
            var result = new GenerativeResult(null, GenerativeErrorType.ConnectionLost);
            var isNeedRequestToken = false;

            if (await _licenseChecker.GetIsOnlineAsync())
            {
                string token = await _tokenProvider.GetTokenAsync();
                if (string.IsNullOrEmpty(token))
                {
                    return new GenApiResponse { Result = result, IsNeedRequestToken = true };
                }

                // A null prompt is skipped. A 300-character prompt is cut to its first 256
                // characters. Because GenApiRequest is a struct, the caller's copy is left
                // unchanged.
                if (request.Promt?.Length > MaxPromptLength)
                {
                    request.Promt = request.Promt[..MaxPromptLength];
                }

                var (dataRequest, status) = await _evderiaAPIHelper.GetGenDataAsync(token, request);
                if (status == System.Net.HttpStatusCode.OK)
                {
                    // The data from the first call is used to fetch the actual result.
                    result = await _evderiaAPIHelper.GetGenDataByIdAsync(dataRequest, cancellationToken);
                }
                else if (status == System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    result = new GenerativeResult(null, GenerativeErrorType.ServiceOverloaded);
                }
                else if (status == System.Net.HttpStatusCode.PaymentRequired)
                {
                    result = new GenerativeResult(null, GenerativeErrorType.TrialRateLimit);
                }
                else
                {
                    result = new GenerativeResult(null, GenerativeErrorType.ConnectionLost);
                }

                // A 401 also fell through to ConnectionLost above; here it additionally asks the
                // caller for a new token.
                if (status == System.Net.HttpStatusCode.Unauthorized)
                {
                    isNeedRequestToken = true;
                }
            }

            return new GenApiResponse { Result = result, IsNeedRequestToken = isNeedRequestToken };
        }
    }
}
