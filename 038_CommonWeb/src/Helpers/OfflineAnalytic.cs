/*
 * Keeps analytics events on disk and later uploads them in batches. AddEvent turns an event
 * dictionary into one JSON line and writes it through the offline analytic logger.
 * TrySendOfflineDataToServerAsync is meant to be called repeatedly: it walks the files in the
 * shared log folder and posts each one to the batch statistics endpoint. A busy flag and the last
 * send time, kept in seconds of application run time, limit how often an upload pass runs.
 */
namespace Common.Web.Helpers;

using Common.Files.Helpers;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using JetBrains.Annotations;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Common.Web.Interfaces;

/// <summary>
/// Offline analytic implementation.
/// </summary>
public class OfflineAnalytic : IOfflineAnalytic
{
    /// <summary>
    /// Seconds of run time before the first upload pass; DelayBetweenAttempts is the gap in seconds
    /// between pass starts. Both are compared with GetExecutingTimeInSeconds.
    /// </summary>
    private const int DelayOnStartUp = 120;
    private const int DelayBetweenAttempts = 300;
    private readonly ISpecialWebHelper _specialWebHelper;
    private readonly IOnlineUrls _onlineUrls;
    private readonly IApplicationInfo _applicationInfo;
    /// <summary>
    /// Set for the length of one upload pass, so a call made during it returns at once.
    /// </summary>
    private bool _isBusy;
    /// <summary>
    /// Run time in seconds at which the last pass started; zero means no pass has started yet.
    /// </summary>
    private double _lastSendTimestamp;

    /// <summary />
    /// <param name="specialWebHelper"></param>
    /// <param name="onlineUrls"></param>
    /// <param name="applicationInfo"></param>
    public OfflineAnalytic(ISpecialWebHelper specialWebHelper, IOnlineUrls onlineUrls,
        IApplicationInfo applicationInfo)
    {
        _specialWebHelper = specialWebHelper;
        _onlineUrls = onlineUrls;
        _applicationInfo = applicationInfo;
    }

    [NotNull]
    private static string PathToOfflineData => LogSettings.OfflineAnalyticPath;

    private static int MaxLogSize => LogSettings.OfflineAnalyticMaxLogSize;

    /// <inheritdoc />
    public void AddEvent(Dictionary<string, string> eventData)
    {
        WriteToLog(eventData);
    }

    /// <inheritdoc />
    public async Task TrySendOfflineDataToServerAsync()
    {
        var executingTime = _applicationInfo.GetExecutingTimeInSeconds();

        // delay
        if (_isBusy)
        {
            return;
        }

        // Example: at 130 s with no earlier pass the first condition holds. A call at 200 s then
        // fails both, since 200 − 130 = 70 < 300, and a call at 430 s passes the second.
        var readyToSendFirstTime = _lastSendTimestamp is 0
                                   && executingTime >= DelayOnStartUp;
        var consequenceReadySendTime = executingTime - _lastSendTimestamp >= DelayBetweenAttempts;

        if (!readyToSendFirstTime && !consequenceReadySendTime)
        {
            return;
        }

        try
        {
            _isBusy = true;
            // Recorded before the folder is checked, so even a pass that finds no files delays the
            // next one by DelayBetweenAttempts.
            _lastSendTimestamp = executingTime;

            // offlineAnalytics
            var dataExist = Directory.Exists(PathToOfflineData)
                            && Directory.GetFiles(PathToOfflineData).Length > 0;
            if (dataExist is false)
            {
                return;
            }

            Log.Info("Sending offline analytics");

            var logFiles = Directory.EnumerateFiles(PathToOfflineData, "*")
                .OrEmptyIfNull()
                .ToList();

            foreach (var file in logFiles)
            {
                var fileInfo = new FileInfo(file);

                // Files over MaxLogSize and files without the .log extension are deleted without
                // being sent.
                if (fileInfo.Length > MaxLogSize
                    || string.Equals(fileInfo.Extension, ".log", StringComparison.InvariantCultureIgnoreCase)
                       is false)
                {
                    FileSystemHelper.DeleteFile(file);

                    continue;
                }

                var fileLines = await File.ReadAllLinesAsync(file)
                    .FreeContext();
                // Each file goes out as its own request, with its lines serialized as a JSON
                // string array in the json field.
                var jsonData = JsonConvert.SerializeObject(fileLines);

                var data = new Dictionary<string, string>
                {
                    { "json", jsonData },
                };

                var requestData = _specialWebHelper.BuildRequestData(data);
                var response = await _specialWebHelper.GetServerResponseAsync(_onlineUrls.BatchStatisticEvents,
                        requestData)
                    .FreeContext();

                // With no response the file stays on disk and is retried in a later pass.
                if (response is null)
                {
                    continue;
                }

                // Only a 200 reply deletes the file; any other status keeps it for a later pass.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    FileSystemHelper.DeleteFile(file);
                }
            }
        }
        catch (Exception ex)
        {
            // An exception ends the whole pass, and the files not yet handled wait for the next
            // attempt.
            Log.Warning("Offline Analytic Sending Error", ex);
        }
        finally
        {
            _isBusy = false;
        }
    }

    private static void WriteToLog(Dictionary<string, string> eventData)
    {
        Log.OfflineAnalyticEvent(DictToJson(eventData));
    }

    private static string DictToJson(Dictionary<string, string> eventData)
    {
        return JsonConvert.SerializeObject(eventData);
    }
}
