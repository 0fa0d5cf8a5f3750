/*
 * Downloads image files and the resource files attached to them into local folders, using two
 * pools of background workers fed by concurrent queues. Adding an image starts both pools when
 * none are running. An image worker queues the image's resources for the resource workers,
 * downloads the image under a semaphore slot, then awaits the resource completion tasks before
 * raising ImageDownloaded. Resource outcomes are shared per "CloudId:FileName" key through
 * TaskCompletionSource objects, so images needing the same resource await one download. Idle,
 * offline or paused workers poll every second and exit once all work is done, while cancellation
 * tears everything down through StopAllDownloads.
 */
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Cloud.DataModels;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Helpers;
using Common.Settings;

namespace Common.Web.Cloud.Services;

public class DownloadImageService
{
    /// <summary>
    /// Seconds an idle, offline or paused worker waits before checking the queues and connection
    /// again.
    /// </summary>
    private const int PollingIntervalInSeconds = 1;
    /// <summary>
    /// Set as HttpClient.Timeout on every client built by GetDownloadResponse.
    /// </summary>
    private const int TimeoutInSeconds = 60;
    /// <summary>
    /// Caps resource attempts in DownloadResourceWithRetryAsync at 5, and image re-queues, which
    /// happen while DownloadRetryCount is at most 5. Starting from 0, that allows six re-queues,
    /// shared between the timeout path and the offline path.
    /// </summary>
    private const int MaxRetryCount = 5;
    /// <summary>
    /// Pause between failed resource attempts; 5 attempts mean at most 4 pauses, about 4 seconds in
    /// total.
    /// </summary>
    private const int ResourceRetryDelayMs = 1000;

    /// <summary>
    /// Pending images; TryAddImageToDownloadQueue checks it with Contains, so duplicates are judged
    /// by the equality of DownloadImageDataModel.
    /// </summary>
    private readonly ConcurrentQueue<DownloadImageDataModel> _downloadImageQueue = new();
    private readonly ConcurrentQueue<DownloadResourceDataModel> _downloadResourceQueue = new();
    /// <summary>
    /// Keyed by GetResourceKey; every image that needs a resource awaits the Task of the same
    /// entry. Cleared when the work finishes or is stopped.
    /// </summary>
    private readonly ConcurrentDictionary<string, TaskCompletionSource> _resourceCompletionSources = new();
    private readonly IInternetConnectionMonitor _connectionMonitor;
    private readonly ImageService _imageService;
    private readonly ResourceService _resourceService;
    private readonly IHttpClientFactory _httpClientFactory;

    /// <summary>
    /// Worker count of each pool and capacity of each semaphore; GetDownloadIsFinish compares
    /// CurrentCount with it to tell that no slot is held.
    /// </summary>
    private int _countConcurrentDownloads = 1;
    /// <summary>
    /// 0 while workers run; the first image worker that finds all work done swaps it to 1, so the
    /// finishing cleanup runs once per start.
    /// </summary>
    private int _downloadFinishedFlag;

    /// <summary>
    /// Read only by image workers; resource workers keep draining their queue while it is set.
    /// </summary>
    private bool _isDownloadPaused;
    private SemaphoreSlim _imageSemaphore;
    private SemaphoreSlim _resourceSemaphore;
    private CancellationTokenSource? _cts;
    private Task[]? _imageWorkers;
    private Task[]? _resourceWorkers;

    public DownloadImageService(
        IInternetConnectionMonitor connectionMonitor,
        ImageService imageService,
        ResourceService resourceService,
        IHttpClientFactory httpClientFactory)
    {
        _connectionMonitor = connectionMonitor;
        _imageService = imageService;
        _resourceService = resourceService;
        _httpClientFactory = httpClientFactory;
    }

    /// <summary>
    /// Set to true by every image worker as it starts, and back to false by StopDownload or by the
    /// worker that detects completion.
    /// </summary>
    public bool IsDownloading { get; private set; }
    /// <summary>
    /// Raised on a worker thread with the success flag and the image data, both after a success and
    /// after a final failure, but not when the image was put back in the queue.
    /// </summary>
    public event Action<DownloadStatus>? ImageDownloaded;
    public event Action? ImportProgressFinished;

    /// <summary>
    /// Returns false while offline or when an equal item is still waiting; an item already dequeued
    /// by a worker is no longer in the queue, so it can be added again.
    /// </summary>
    public bool TryAddImageToDownloadQueue(DownloadImageDataModel downloadImageData)
    {
        bool isAdded = false;

        if (_connectionMonitor.IsConnected && // Download or load config is finished earlier.
            !_downloadImageQueue.Contains(downloadImageData)) // Sometimes ShopItem is added a few times, because several props are changed in for one timestamp. 
        {
            _downloadImageQueue.Enqueue(downloadImageData);

            // Running workers pick the new item up from the shared queue; new pools are started
            // only when none exist or all have exited after finding nothing left to do.
            if (_imageWorkers == null || _imageWorkers.All(t => t.IsCompleted))
            {
                StartWorkerTasks();
            }

            isAdded = true;
        }

        return isAdded;
    }

    public void PauseDownload()
    {
        // Takes effect only while downloading; if no worker is running the flag stays false.
        _isDownloadPaused = IsDownloading;
    }

    public void ContinueDownload()
    {
        _isDownloadPaused = false;
    }

    /// <summary>
    /// Cancels the workers, waits for them and drops all queued work; it does nothing unless a
    /// download is running.
    /// </summary>
    public void StopDownload()
    {
        if (!IsDownloading)
        {
            return;
        }

        IsDownloading = false;
        StopAllDownloads();
    }
    
    private void StartWorkerTasks()
    {
        // The previous token source is canceled before being replaced, so workers of an earlier
        // start stop looping.
        _cts?.Cancel();
        _cts?.Dispose();
        _cts = new CancellationTokenSource();

        Volatile.Write(ref _downloadFinishedFlag, 0);

        // A positive setting wins; otherwise half the processors, at least 1. With 0 configured on
        // 8 processors each pool gets 4 workers (8 tasks in all); on 1 processor, Math.Max(1, 0)
        // gives 1.
        int configured = CommonSettings.Instance.LoadImageTasksCount;      
        int fallback = PlatformHelper.ProcessorCount / 2;

        int tasksCount = configured > 0
            ? configured
            : Math.Max(1, fallback);

        _countConcurrentDownloads = tasksCount;

        // New semaphores give both pools a capacity equal to tasksCount, the number
        // GetDownloadIsFinish compares against.
        _imageSemaphore?.Dispose();
        _imageSemaphore = new SemaphoreSlim(tasksCount);

        _resourceSemaphore?.Dispose();
        _resourceSemaphore = new SemaphoreSlim(tasksCount);

        Log.CloudInfo($"Starting {tasksCount} worker tasks for image downloads.");
        // Both pools are needed, since image workers only queue resources and wait for the
        // resource workers to fetch them.
        StartImageWorkerTasks(tasksCount);
        StartResourceWorkerTasks(tasksCount);
    }

    private void StartImageWorkerTasks(int tasksCount)
    {
        // The token is read from _cts when each task begins to run.
        _imageWorkers = Enumerable
            .Range(0, tasksCount)
            .Select(_ => Task.Run(() => RunImageWorkerAsync(_cts.Token)))
            .ToArray();
    }

    private void StartResourceWorkerTasks(int tasksCount)
    {
        _resourceWorkers = Enumerable
            .Range(0, tasksCount)
            .Select(_ => Task.Run(() => RunResourceWorkerAsync(_cts.Token)))
            .ToArray();
    }

    private async Task RunImageWorkerAsync(CancellationToken cancellationToken)
    {
        IsDownloading = true;

        while (!cancellationToken.IsCancellationRequested)
        {
            // Offline or paused: the item stays queued and the worker sleeps one polling interval.
            if (!_connectionMonitor.IsConnected || _isDownloadPaused)
            {
                await Task.Delay(TimeSpan.FromSeconds(PollingIntervalInSeconds), cancellationToken);
                continue;
            }

            if (_downloadImageQueue.TryDequeue(out DownloadImageDataModel imageData))
            {
                bool imageDownloaded = false;
                bool skipFinally = false;
                bool imageSlotTaken = false;
                System.Collections.Generic.List<Task> resourceTasks = new();

                try
                {
                    // The connection is checked again after the dequeue; if it dropped, nothing is
                    // downloaded and the finally block re-queues the image through
                    // TryAddImageToDownloadQueueIfOffline.
                    if (_connectionMonitor.IsConnected)
                    {
                        if (imageData.State != null)
                        {
                            // Resources are queued before the image semaphore wait, so resource
                            // workers fetch them while this worker downloads the image.
                            resourceTasks = EnqueueResourcesAndGetCompletionTasks(imageData.State.Value);
                        }

                        // Limits images in flight to tasksCount; imageSlotTaken lets the finally
                        // block release only a slot that was actually acquired.
                        await _imageSemaphore.WaitAsync(cancellationToken);
                        imageSlotTaken = true;
                        imageDownloaded = await DownloadImageAsync(imageData, cancellationToken);
                    }

                    // The image is reported only after its resources finish; if one failed,
                    // WhenAll rethrows its exception and the general catch logs it, and the event
                    // then carries whatever imageDownloaded already holds.
                    await Task.WhenAll(resourceTasks);
                }
                catch (TaskCanceledException oce) when (oce.InnerException is TimeoutException)
                {
                    // HttpClient.Timeout expiry surfaces as TaskCanceledException with an inner
                    // TimeoutException; such an image is re-queued while under the retry cap, and
                    // skipFinally suppresses the event for this attempt.
                    Log.Error($"Timeout while downloading image {imageData.CloudId}: {oce.Message}");

                    if (imageData.DownloadRetryCount <= MaxRetryCount)
                    {
                        imageData.DownloadRetryCount++;
                        _downloadImageQueue.Enqueue(imageData);
                        skipFinally = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"Error downloading image {imageData.CloudId}: {ex.Message}");
                }
                finally
                {
                    if (imageSlotTaken)
                    {
                        _imageSemaphore.Release();
                    }

                    // Success always raises the event. A failure raises it only when the offline
                    // re-queue declines: for example, a failure while online is reported as not
                    // downloaded, while a failure while offline with DownloadRetryCount 2
                    // re-queues the image with count 3 and raises nothing.
                    if (!skipFinally && (imageDownloaded || !TryAddImageToDownloadQueueIfOffline(imageData)))
                    {
                        ImageDownloaded?.Invoke(new DownloadStatus(imageDownloaded, imageData));
                    }
                }
            }
            else
            {
                await Task.Delay(TimeSpan.FromSeconds(PollingIntervalInSeconds), cancellationToken);

                // Done means both queues are empty and no semaphore slot is held, so no image or
                // resource download is in flight.
                if (GetDownloadIsFinish())
                {
                    // Only the worker that swaps the flag from 0 to 1 clears the completion
                    // sources and IsDownloading; the others simply exit.
                    if (Interlocked.CompareExchange(ref _downloadFinishedFlag, 1, 0) != 0)
                    {
                        break;
                    }

                    _resourceCompletionSources.Clear();
                    IsDownloading = false;
                    
                    break;
                }
            }
        }

        // Reached on cancellation only when the loop condition notices it; a cancellation thrown
        // by Task.Delay ends the task before this point.
        if (cancellationToken.IsCancellationRequested)
        {
            StopAllDownloads();
        }
    }

    private async Task RunResourceWorkerAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            if (_downloadResourceQueue.TryDequeue(out DownloadResourceDataModel resource))
            {
                string resourceKey = GetResourceKey(resource);
                // A key without a source, for example after the dictionary was cleared, gets a new
                // one so the result is still recorded.
                if (!_resourceCompletionSources.TryGetValue(resourceKey, out TaskCompletionSource tcs))
                {
                    tcs = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                    _resourceCompletionSources[resourceKey] = tcs;
                }

                try
                {
                    await _resourceSemaphore.WaitAsync(cancellationToken);
                    await DownloadResourceWithRetryAsync(resource, cancellationToken);
                    // Completing the source resumes image workers waiting in Task.WhenAll;
                    // RunContinuationsAsynchronously keeps their continuations off this worker.
                    tcs.TrySetResult();
                }
                catch (Exception ex)
                {
                    Log.Error($"Resource download failed for {resource.CloudId}: {ex.Message}");
                    // A faulted source is replaced and the resource queued again the next time an
                    // image needs it, in EnqueueResourcesAndGetCompletionTasks.
                    tcs.TrySetException(ex);
                }
                finally
                {
                    _resourceSemaphore.Release();
                }
            }
            else
            {
                await Task.Delay(TimeSpan.FromSeconds(PollingIntervalInSeconds), cancellationToken);

                // Resource workers exit on the same condition but leave the cleanup to the image
                // worker.
                if (GetDownloadIsFinish()) // Exit when nothing works anymore
                {
                    break;
                }
            }
        }

        if (cancellationToken.IsCancellationRequested)
        {
            StopAllDownloads();
        }
    }

    /// <summary>
    /// Makes up to MaxRetryCount attempts, one second apart. An attempt returns when the file
    /// already exists, when no URL comes back (nothing is written, yet it counts as done) or after
    /// the body is written. After the fifth failure the last exception is thrown.
    /// </summary>
    private async Task DownloadResourceWithRetryAsync(DownloadResourceDataModel resource, CancellationToken cancellationToken)
    {
        int retryCount = 0;
        Exception lastException = null;

        while (retryCount < MaxRetryCount)
        {
            try
            {
                // Checked on every attempt, so a file that appears between attempts ends the
                // retries.
                if (resource.Exists())
                {
                    return;
                }

                string downloadUrl = await _resourceService.GetResourceUrlAsync(resource.CloudId, cancellationToken);

                if (!string.IsNullOrEmpty(downloadUrl))
                {
                    string filePath = Path.Combine(resource.DownloadDestinationPath, resource.FileName);
                    Directory.CreateDirectory(resource.DownloadDestinationPath);

                    HttpResponseMessage response = await GetDownloadResponse(downloadUrl, cancellationToken);
                    response.EnsureSuccessStatusCode();

                    // FileMode.Create overwrites anything left by an earlier failed attempt.
                    await using FileStream fileStream = new(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
                    if (response.Content != null)
                    {
                        await response.Content.CopyToAsync(fileStream, cancellationToken);
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                lastException = ex;
                retryCount++;
                Log.Error($"Retry {retryCount}/{MaxRetryCount} for resource {resource.CloudId}: {ex.Message}");

                if (retryCount < MaxRetryCount)
                {
                    await Task.Delay(ResourceRetryDelayMs, cancellationToken);
                }
            }
        }

        // With MaxRetryCount at 5 the loop runs, so lastException holds the error of the final
        // attempt.
        throw lastException ?? new Exception("Unknown error downloading resource " + resource.CloudId);
    }

    /// <summary>
    /// Returns one task per downloadable resource. An existing pending or completed source is
    /// reused, so a resource shared by two images is fetched once; a missing or faulted one is
    /// replaced and the resource queued. A null or empty list gives no tasks, and the caller's
    /// WhenAll completes at once.
    /// </summary>
    private System.Collections.Generic.List<Task> EnqueueResourcesAndGetCompletionTasks(DownloadStateDataModel state)
    {
        System.Collections.Generic.List<Task> completionTasks = new();

        if (state.Resources == null || state.Resources.Count <= 0)
        {
            return completionTasks;
        }

        // Resources without id or file name, or already on disk, are neither queued nor awaited.
        foreach (DownloadResourceDataModel resource in state.Resources.Where(CanDownloadResource))
        {
            string resourceKey = GetResourceKey(resource);
            if (!_resourceCompletionSources.TryGetValue(resourceKey, out TaskCompletionSource completionSource) ||
                completionSource.Task.IsFaulted)
            {
                completionSource = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                _resourceCompletionSources[resourceKey] = completionSource;
                _downloadResourceQueue.Enqueue(resource);
            }

            completionTasks.Add(completionSource.Task);
        }

        return completionTasks;
    }

    /// <summary>
    /// Saves the image as CloudId plus the extension of FileName, so CloudId "abc" with FileName
    /// "photo.jpg" becomes "abc.jpg" in DestinationPath. Returns false for an empty CloudId or URL,
    /// or a null body; a non-success status throws, and the image worker handles it.
    /// </summary>
    private async Task<bool> DownloadImageAsync(
        DownloadImageDataModel downloadImageData,
        CancellationToken cancellationToken)
    {
        bool isDownloaded = false;

        if (!string.IsNullOrEmpty(downloadImageData.CloudId))
        {
            string downloadUrl = await _imageService.GetOriginImageUrlAsync(downloadImageData.CloudId, cancellationToken);

            if (!string.IsNullOrEmpty(downloadUrl))
            {
                HttpResponseMessage response = await GetDownloadResponse(downloadUrl, cancellationToken);
                response.EnsureSuccessStatusCode();

                string imageFileName = $"{downloadImageData.CloudId}{Path.GetExtension(downloadImageData.FileName)}";
                string newImageFullPath = Path.Combine(downloadImageData.DestinationPath, imageFileName);

                Directory.CreateDirectory(downloadImageData.DestinationPath);

                await using FileStream fileStream = new(newImageFullPath, FileMode.Create, FileAccess.Write, FileShare.None);
                if (response.Content != null)
                {
                    await response.Content.CopyToAsync(fileStream, cancellationToken);
                    isDownloaded = true;
                }
            }
        }

        return isDownloaded;
    }

    private bool GetDownloadIsFinish()
    {
        // With 4 workers per pool, CurrentCount 4 on both semaphores means no download holds a
        // slot.
        return _downloadImageQueue.IsEmpty
               && _downloadResourceQueue.IsEmpty
               && _imageSemaphore.CurrentCount == _countConcurrentDownloads
               && _resourceSemaphore.CurrentCount == _countConcurrentDownloads;
    }

    private static bool CanDownloadResource(DownloadResourceDataModel resource)
    {
        return !string.IsNullOrEmpty(resource.CloudId) &&
               !string.IsNullOrEmpty(resource.FileName) &&
               !resource.Exists();
    }

    private static string GetResourceKey(DownloadResourceDataModel resource)
    {
        // For example CloudId "r1" and FileName "font.ttf" give "r1:font.ttf".
        return $"{resource.CloudId}:{resource.FileName}";
    }

    /// <summary>
    /// Each request gets its own client from the factory; ResponseHeadersRead returns once the
    /// headers arrive, so callers stream the body straight to disk.
    /// </summary>
    private Task<HttpResponseMessage> GetDownloadResponse(string downloadUrl, CancellationToken cancellationToken)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient();
        httpClient.Timeout = TimeSpan.FromSeconds(TimeoutInSeconds);
        return httpClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
    }

    private bool TryAddImageToDownloadQueueIfOffline(DownloadImageDataModel image)
    {
        bool isAdded = false;

        // Re-queues only while offline and under the retry cap, counting each re-queue in
        // DownloadRetryCount.
        if (!_connectionMonitor.IsConnected &&
            image.DownloadRetryCount <= MaxRetryCount)
        {
            Log.Error($"Network is not available. Cannot download {image.CloudId}.");

            image.DownloadRetryCount++;
            _downloadImageQueue.Enqueue(image);

            isAdded = true;
        }

        return isAdded;
    }

    /// <summary>
    /// Workers and StopDownload may call this concurrently; Interlocked.Exchange hands the token
    /// source and worker arrays to one caller only, and later callers find them null and skip the
    /// cancel and the wait.
    /// </summary>
    private void StopAllDownloads()
    {
        CancellationTokenSource? cts = Interlocked.Exchange(ref _cts, null);
        Task[]? imgW = Interlocked.Exchange(ref _imageWorkers, null);
        Task[]? resW = Interlocked.Exchange(ref _resourceWorkers, null);

        if (cts != null)
        {
            // Exceptions from Cancel and from waiting on canceled or faulted workers are swallowed
            // so teardown goes on; each pool gets up to 5 seconds.
            try { if (!cts.IsCancellationRequested) cts.Cancel(); } catch { }
        }

        if (imgW != null)
        {
            try { Task.WaitAll(imgW, TimeSpan.FromSeconds(5)); } catch { }
        }

        if (resW != null)
        {
            try { Task.WaitAll(resW, TimeSpan.FromSeconds(5)); } catch { }
        }

        // If either array was null for this caller, or a worker is still running, the semaphores
        // are kept.
        bool workersStopped = (imgW?.All(t => t.IsCompleted) ?? false) &&
                              (resW?.All(t => t.IsCompleted) ?? false);
        if (workersStopped)
        {
            _imageSemaphore?.Dispose();
            _imageSemaphore = null;

            _resourceSemaphore?.Dispose();
            _resourceSemaphore = null;
        }

        cts?.Dispose();

        // Queued work is dropped on every call, so a later TryAddImageToDownloadQueue starts from
        // empty queues.
        while (_downloadImageQueue.TryDequeue(out _)) { }
        while (_downloadResourceQueue.TryDequeue(out _)) { }
        _resourceCompletionSources.Clear();
    }
}
