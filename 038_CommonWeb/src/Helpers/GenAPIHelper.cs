/*
 * Builds generative image requests and reads their streamed results. GetGenApiRequestData merges
 * the caller's image, mask and prompt with the loader's current options. GetGenDataByIdAsync sends
 * a GET with the request data as the query string and reads the response line by line until the
 * first line containing "data". It parses that line and turns the outcome into a
 * GenerativeErrorType, which it returns alongside the parsed model. A stream that ends early, and
 * any exception, both become ConnectionLost.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.ARC;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Models;
using Common.Web.DataModels.EvderiaAccount;
using Common.Web.Models;
using Newtonsoft.Json;

namespace Common.Web.Helpers;

public class GenAPIHelper
{
    private const string LogGenerativeError = "GetGenerativeById";
    private const string LogEmptyResponse = "Empty response";
    private const int ConnectionTimeout = 1;

    private readonly IApplicationInfo _applicationInfo;

    private IGenOptionsLoader _genOptionsLoader;
    /// <summary>
    /// Read on every access, so options the loader replaces are picked up by the next request.
    /// </summary>
    private GenOptions Options => _genOptionsLoader.Options;

    public GenAPIHelper(IGenOptionsLoader genOptionsLoader, IApplicationInfo applicationInfo)
    {
        _genOptionsLoader = genOptionsLoader;
        _applicationInfo = applicationInfo;
    }

    public GenerativeRequestDataModel GetGenApiRequestData(GenApiRequest request)
    {
        var requestData = new GenerativeRequestDataModel
        {
            Image = request.Image,
            Mask = request.Mask,
        };

        // A non-null prompt in the options overrides the caller's prompt; the negative prompt
        // falls back to an empty string.
        requestData.Prompt = Options.Promt ?? request.Promt;
        requestData.InputSize = Options.InputSize;
        requestData.Scale = Options.Scale;
        requestData.DdimSteps = Options.DdimSteps;
        // Without an override, the seed is random in 1..int.MaxValue-1, because Random.Next
        // excludes its upper bound.
        requestData.Seed = Options.SeedOverride ?? new Random().Next(1, int.MaxValue);
        requestData.NegativePrompt = Options.NegativePromt ?? string.Empty;
        requestData.Action = GetGenerativeType(request.FilterType);

        return requestData;
    }

    public async Task<GenerativeResult> GetGenDataByIdAsync(string url, string requestData, Dictionary<string, string> headers, CancellationToken cancellationToken)
    {
        GenerativeResultDataModel responseDataModel = new();
        GenerativeErrorType error = GenerativeErrorType.None;

        // Each call makes its own client with a one-minute timeout. Caller headers are added after
        // the User-Agent.
        var httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(1) };
        httpClient.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", SpecialWebHelper.CreateUserAgent(_applicationInfo));
        if (headers != null)
        {
            foreach (var header in headers)
            {
                httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
        }
        try
        {
            // The request data is appended after "?" without changes, so it must already be query
            // text.
            Stream stream = await httpClient.GetStreamAsync($"{url}?{requestData}", cancellationToken);
            using var reader = new StreamReader(stream);
            var cancellationSource = new CancellationTokenSource();
            // A separate one-minute limit on reading is linked with the caller's token. If
            // cancellation arrives during a read, the read throws and the catch reports
            // ConnectionLost.
            cancellationSource.CancelAfter(TimeSpan.FromMinutes(1));
            using CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationSource.Token, cancellationToken);
            while (!linkedCts.IsCancellationRequested)
            {
                var line = await reader.ReadLineAsync(linkedCts.Token);
                // A null line means the stream ended before any data line arrived.
                if (line == null)
                {
                    error = GenerativeErrorType.ConnectionLost;
                    break;
                }
                // Lines that do not contain "data" are skipped.
                if (line?.Contains("data") == true)
                {
                    // Strips the "data: " prefix before parsing the rest as JSON.
                    responseDataModel = JsonConvert.DeserializeObject<GenerativeResultDataModel>(line.RemoveSubstring("data: "));
                    // Data must hold exactly two entries. Otherwise the loop stops with error None
                    // and returns whatever was parsed, which may be null.
                    if (responseDataModel?.Data == null || responseDataModel.Data.Length != 2)
                    {
                        break;
                    }

                    // An empty first entry is logged together with the raw line and reported as
                    // UnknownError.
                    if (responseDataModel.Data[0].IsNullOrEmpty())
                    {
                        Log.Warning(LogGenerativeError + $" Response: {(string.IsNullOrEmpty(line) ? LogEmptyResponse : line)}");
                        error = GenerativeErrorType.UnknownError;
                        break;
                    }

                    // A status other than OK maps as follows: 403 becomes SensitiveContentError,
                    // 422 becomes LocalizationError, and anything else becomes UnknownError.
                    if (responseDataModel?.Status is not null and { StatusCode: not HttpStatusCode.OK })
                    {
                        error = responseDataModel.Status.StatusCode switch
                        {
                            HttpStatusCode.Forbidden => GenerativeErrorType.SensitiveContentError,
                            HttpStatusCode.UnprocessableEntity => GenerativeErrorType.LocalizationError,
                            _ => GenerativeErrorType.UnknownError
                        };
                        break;
                    }

                    // A second entry that parses as true marks the result inappropriate, but the
                    // parsed model is still returned with it.
                    if (bool.TryParse(responseDataModel.Data[1], out var check) && check)
                    {
                        error = GenerativeErrorType.InappropriateContent;
                    }

                    break;
                }
            }
            cancellationSource.Dispose();
        }
        catch (Exception ex)
        {
            // Every exception, including cancellation, is reported as ConnectionLost.
            error = GenerativeErrorType.ConnectionLost;
            Log.Warning("Error GetGenerativeById", ex);
        }
        return new GenerativeResult(responseDataModel, error);
    }

    private string GetGenerativeType(FilterType filterType)
    {
        return filterType switch
        {
            FilterType.GenerativeErase => "erase",
            FilterType.GenerativeSwap => "swap",
            FilterType.GenerativeExpand => "expand",
            _ => string.Empty
        };
    }
}
