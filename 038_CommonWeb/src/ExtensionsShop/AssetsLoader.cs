/*
 * Downloads web assets through WebClient into a per-type, per-page folder under a GUID-named temp
 * file. Template collections are handed to the matching templates loader, and other assets are
 * extracted beside the file, taking their identifier from a config file. A running-download
 * counter backs IsDownloadInProgress. Each download records the current discard generation, so
 * that after DiscardDownloads cancels every tracked client and zeroes the counter, older
 * completion handlers skip their decrement. Local zips are installed into the purchased folder for
 * the type found in a top-level config entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Common.Files.FileSystem;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.DataModels.Assets;
using Common.Web.Enums;
using Common.Web.Interfaces;
using Newtonsoft.Json;

namespace Common.Web.ExtensionsShop;

public class AssetsLoader : IAssetsLoader
{
    /// <summary>
    /// Read from the extracted root directory, and in zips only from entries nested exactly one
    /// folder deep.
    /// </summary>
    private const string ConfigFileName = "config.json";
    private readonly IArchiver _archiver;
    private readonly IPathsProvider _pathProvider;
    private readonly IAppSettings _appSettings;
    private readonly IExtensionsManager _extensionsManager;
    private readonly ITemplatesLoader _templatesLoader;
    private readonly IPurchasedTemplatesLoader _purchasedTemplatesLoader;
    /// <summary>
    /// Clients of downloads still being awaited; DiscardDownloads cancels every client in this
    /// list.
    /// </summary>
    private readonly List<System.Net.WebClient> _webClients;
    /// <summary>
    /// Raised at each install start and lowered in the completion handler, unless a discard has
    /// happened since that install started.
    /// </summary>
    private int _numberOfDownloadsInProgress;
    /// <summary>
    /// Discard generation, raised by each DiscardDownloads call and compared against the value each
    /// download captured when it started.
    /// </summary>
    private int _discardCount;

    public event Action<AssetWebType, AssetWebPage>? AssetLoaded;
    public event Action<AssetType>? PurchaseAssetLoaded;
    public event Action<string>? AssetDownloadFinished;
    public event Action<string>? AssetDownloadFailed;
    public bool IsDownloadInProgress => _numberOfDownloadsInProgress > 0;

    public AssetsLoader(IArchiver archiver,
        IPathsProvider pathProvider,
        IAppSettings appSettings,
        IExtensionsManager extensionsManager,
        ITemplatesLoader templatesLoader,
        IPurchasedTemplatesLoader purchasedTemplatesLoader)
    {
        _archiver = archiver;
        _pathProvider = pathProvider;
        _appSettings = appSettings;
        _extensionsManager = extensionsManager;
        _templatesLoader = templatesLoader;
        _purchasedTemplatesLoader = purchasedTemplatesLoader;
        _webClients = new List<System.Net.WebClient>();
    }

    public async Task InstallAssetAsync(AssetInstallInfo installInfo)
    {
        // Counted first, and the generation captured next, so the completion handler can tell
        // whether this download was already uncounted.
        _numberOfDownloadsInProgress++;
        var discardCount = _discardCount;
        var client = new System.Net.WebClient();
        try
        {
            _webClients.Add(client);
            var assetType = installInfo.Type.ParseByDescription<AssetWebType>();
            var assetPage = installInfo.Page.ParseByDescription<AssetWebPage>();
            var extension = assetType == AssetWebType.Templates ? _appSettings.TemplateCollectionExtension : _appSettings.AssetsCollectionExtension;
            // A fresh GUID per download keeps two concurrent downloads of the same asset from
            // writing to the same temp file.
            var assetFileName = $"{Guid.NewGuid()}{extension}";
            var tempPath = Path.Combine(GetPathForAssetDownload(assetType, assetPage), assetFileName);

            // Subscribed before the download starts, so completion is handled even when it is
            // raised by a cancellation.
            client.DownloadFileCompleted += async (_, args) => { await OnDownloadFileCompleted(installInfo, args, tempPath, assetType, assetPage, discardCount); };
            try
            {
                // A cancelled download is only logged here; cleanup and failure reporting happen
                // in the completion handler.
                await client.DownloadFileTaskAsync(new Uri(installInfo.Url), tempPath);
            }
            catch (TaskCanceledException)
            {
                Log.Info($"Downloading of {assetType} asset has been canceled.");
            }

            _webClients.Remove(client);
        }
        finally
        {
            // Disposed on every exit path, including exceptions other than cancellation, which
            // then propagate to the caller.
            client?.Dispose();
        }
    }

    public List<Common.Web.DataModels.Assets.AssetInfo> GetPurchasedMarketplaceAssets()
    {
        return _extensionsManager.GetPurchasedMarketplaceAssets();
    }

    public void DiscardDownloads()
    {
        try
        {
            foreach (var webClient in _webClients.OrEmptyIfNull())
            {
                // Each client's completion handler then runs with Cancelled set, deleting its temp
                // file and raising AssetDownloadFailed.
                webClient.CancelAsync();
            }

            _webClients?.Clear();
        }
        catch
        {
            // ignored
        }
        // Forced to zero so IsDownloadInProgress turns false at once, even before the cancelled
        // handlers run; those handlers then leave the count alone.
        _numberOfDownloadsInProgress = 0;
        // Example: two downloads start at generation 0, and discarding sets the count to 0 and the
        // generation to 1. A third download then starts with count 1 and snapshot 1, so only its
        // handler decrements, ending at 0.
        _discardCount++;
    }

    private async Task OnDownloadFileCompleted(AssetInstallInfo installInfo, System.ComponentModel.AsyncCompletedEventArgs args,
            string tempPath, AssetWebType assetType, AssetWebPage assetWebPage, int discardCount)
    {
        try
        {
            // Failure and cancellation are handled the same way: the partial file is removed, the
            // asset id is reported, and no install is attempted.
            if (args.Error != null || args.Cancelled)
            {
                CleanUpFiles(tempPath);
                AssetDownloadFailed?.Invoke(installInfo.Id);
            }
            else
            {
                await OnAssetDownloadedAsync(installInfo, tempPath, assetType, assetWebPage);
            }
        }
        catch (Exception e)
        {
            // The handler awaiting this is async void, so a failed install must not escape it.
            Log.Error($"Installing of {assetType} asset has failed.", e);
        }
        finally
        {
            // Reached after the whole install finishes, whether it succeeded or threw; a download
            // discarded meanwhile was already uncounted by DiscardDownloads.
            if (discardCount == _discardCount)
            {
                _numberOfDownloadsInProgress--;
            }
        }
    }

    private async Task OnAssetDownloadedAsync(AssetInstallInfo installInfo, string tempPath,
        AssetWebType assetType, AssetWebPage assetWebPage)
    {
        // Raised before loading, with a JSON object holding only the asset id, so listeners learn
        // of the finished download even if the load then yields no identifier.
        var serializedInfo = JsonConvert.SerializeObject(new { AssetId = installInfo.Id });
        AssetDownloadFinished?.Invoke(serializedInfo);

        var identifier = await LoadAssetAsync(tempPath, assetType, assetWebPage);
        // ExtractAssetAsync returns the Guid.Empty string on failure; only another identifier
        // updates the installed-asset record and raises AssetLoaded.
        if (identifier != Guid.Empty.ToString())
        {
            await _extensionsManager.UpdateInstalledAssetAsync(installInfo, identifier);
            AssetLoaded?.Invoke(assetType, assetWebPage);
        }
    }

    private Task<string> LoadAssetAsync(string path, AssetWebType type, AssetWebPage assetWebPage)
    {
        // Archives are extracted into the folder that holds the downloaded file.
        var destinationPath = Path.GetDirectoryName(path);
        var task = type == AssetWebType.Templates ?
            LoadTemplate(assetWebPage, path) :
            ExtractAssetAsync(path, destinationPath);

        FileSystemHelper.DeleteFile(path);

        return task;
    }

    private Task<string> LoadTemplate(AssetWebPage assetWebPage, string path)
    {
        // Only the two known pages map to a loader; any other page yields null instead of a task.
        return assetWebPage switch
        {
            AssetWebPage.XMembership => _templatesLoader.LoadTemplateCollectionAsync(path),
            AssetWebPage.Marketplace => _purchasedTemplatesLoader.LoadTemplateCollectionAsync(path),
            _ => null
        };
    }

    private string GetPathForAssetDownload(AssetWebType assetType, AssetWebPage assetWebPage)
    {
        // Each type and page pair selects one folder from the paths provider; an unknown type or
        // page falls back to an empty path.
        var path = assetType switch
        {
            AssetWebType.Templates => assetWebPage switch
            {
                AssetWebPage.XMembership => _pathProvider.GetXMembershipTemplatesFolderPath(),
                AssetWebPage.Marketplace => _pathProvider.GetPurchasedTemplatesFolderPath(),
                _ => string.Empty
            },
            AssetWebType.Layers => assetWebPage switch
            {
                AssetWebPage.XMembership => _pathProvider.GetXMembershipOverlaysFolderPath(),
                AssetWebPage.Marketplace => _pathProvider.GetPurchasedOverlaysFolderPath(),
                _ => string.Empty
            },
            AssetWebType.Skies => assetWebPage switch
            {
                AssetWebPage.XMembership => _pathProvider.GetXMembershipSkiesFolderPath(),
                AssetWebPage.Marketplace => _pathProvider.GetPurchasedSkiesFolderPath(),
                _ => string.Empty
            },
            AssetWebType.Luts => assetWebPage switch
            {
                AssetWebPage.XMembership => _pathProvider.GetXMembershipLutsFolderPath(),
                AssetWebPage.Marketplace => _pathProvider.GetPurchasedLutsFolderPath(),
                _ => string.Empty
            },
            _ => string.Empty
        };

        // Runs before the path is returned, so the folder is prepared before the download writes
        // into it.
        FileSystemHelper.CreateHiddenDirectory(path);

        return path;
    }

    private string GetPurchasedPathByAssetType(AssetType assetType)
    {
        // Only layers, skies and LUTs have a purchased folder here; other types give an empty
        // path.
        return assetType switch
        {
            AssetType.Layer => _pathProvider.GetPurchasedOverlaysFolderPath(),
            AssetType.Sky => _pathProvider.GetPurchasedSkiesFolderPath(),
            AssetType.Lut => _pathProvider.GetPurchasedLutsFolderPath(),
            _ => string.Empty
        };
    }

    private async Task<string> ExtractAssetAsync(string path, string destinationPath)
    {
        var rootDir = _archiver.Extract(path, destinationPath);
        var uid = Guid.Empty.ToString();
        // A null or nonexistent root directory counts as a failed extraction.
        if (rootDir == null || !rootDir.Exists)
        {
            Log.Warning("Could not extract " + path);
            return uid;
        }

        // The identifier comes from the config file in the extracted root; if that file is absent
        // or blank, the result is the Guid.Empty string.
        var assetConfig = await GetAssetConfig(rootDir).FreeContext();
        if (assetConfig == null)
        {
            Log.Warning("Asset config is not valid or does not exist in " + rootDir.FullName);
            return uid;
        }

        return assetConfig.Identifier;
    }

    public async Task InstallAssetFromDiskAsync(string path)
    {
        var assetType = await GetAssetTypeFromZip(path);
        // Path.Combine with a single argument returns it unchanged, so the zip is extracted
        // straight into the purchased folder for its type.
        var destinationPath = Path.Combine(GetPurchasedPathByAssetType(assetType));
        var identifier = await ExtractAssetAsync(path, destinationPath);
        if (identifier != Guid.Empty.ToString())
            PurchaseAssetLoaded?.Invoke(assetType);
    }

    private async Task<AssetType> GetAssetTypeFromZip(string path)
    {
        var type = string.Empty;
        await using var file = File.OpenRead(path);
        using var zip = new ZipArchive(file, ZipArchiveMode.Read);
        // Example: "Pack/config.json" splits into two parts and is read, while "config.json" and
        // "Pack/sub/config.json" are skipped; when several entries match, the last one read sets
        // the type.
        foreach (var zipEntry in zip.Entries.Where(x => x.FullName.Split('/').Length == 2))
        {
            if (zipEntry.FullName.EndsWith(ConfigFileName))
            {
                using var sr = new StreamReader(zipEntry.Open());
                type = JsonConvert.DeserializeObject<AssetConfig>(await sr.ReadToEndAsync()).Type;
            }
        }
        return type.ParseByDescription<AssetType>();
    }

    private async Task<AssetConfig?> GetAssetConfig(IDirectoryInfo directory)
    {
        AssetConfig? assetConfig = null;
        var file = directory.GetFile(ConfigFileName);
        // A missing or blank file leaves the result null, which ExtractAssetAsync treats as an
        // invalid asset.
        if (file is { Exists: true })
        {
            var data = await file.ReadAllTextAsync().FreeContext();
            if (data.HasText())
            {
                assetConfig = JsonConvert.DeserializeObject<AssetConfig>(data);
            }
        }

        return assetConfig;
    }

    private static void CleanUpFiles(string tempPath)
    {
        // Checked first, so a download that failed before creating the file triggers no delete.
        if (File.Exists(tempPath))
            FileSystemHelper.DeleteFile(tempPath);
    }
}
