/*
 * Caches rendered preset previews under a key made from the current image guid and the preset's
 * location, and serves them or pushes them to the render manager. GeneratePreview fills the cache
 * through an external generator. GetPresetPreviewImage, ShowPreview and ShowCurrentImage read the
 * guid of the composer that is current at call time. After the current image changes, earlier
 * entries no longer match any key, and they stay until evicted or until ClearCache runs.
 */
using System.IO;
using System.Threading;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Images;
using Common.ImageProcessing.Primitives;

namespace Common.PresetsList.Models.PresetPreview.Cache;

using IPresetPreviewGenerator = Common.Infrastructure.ImageProcessing.IPresetPreviewGenerator;
using IPreviewImage = Common.Infrastructure.Images.IPreviewImage;

public class BasePresetPreviewManager
{
    private readonly int _maxPresetPreviewSide;
    private readonly IImageComposerStorage _composerStorage;
    private readonly IRenderManager _renderManager;
    private readonly IPreviewImageFactory _previewImageFactory;

    private readonly PresetPreviewCache _cache;
    public BasePresetPreviewManager(IImageComposerStorage composerStorage, IRenderManager renderManager,
        IPreviewImageFactory previewImageFactory, int maxPresetPreviewSide, int? cacheSize = null)
    {
        _composerStorage = composerStorage;
        _renderManager = renderManager;
        _previewImageFactory = previewImageFactory;
        _maxPresetPreviewSide = maxPresetPreviewSide;
        _cache = new PresetPreviewCache(cacheSize);
    }

    public void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, Common.ImageProcessing.Primitives.PresetSettings presetSettings, CancellationToken token,
        bool isNeedUpdateInCache)
    {
        var presetPreviewImageGuid = presetPreviewGenerator?.ImageGuid;
        if (presetPreviewGenerator is not null && _composerStorage.CurrentImageComposer is not null)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }

            // Generation happens only when the generator was built for the image that is open now;
            // otherwise the call does nothing.
            if (presetPreviewImageGuid == _composerStorage.CurrentImageComposer?.ImageGuid)
            {
                var key = GetKey(presetSettings, presetPreviewImageGuid);
                // An existing entry is kept unless isNeedUpdateInCache forces regeneration. A null
                // entry counts as missing, so emptied assistant entries are rebuilt here.
                if (!TryGetFromCache(key, out var _) || isNeedUpdateInCache)
                {
                    var generatedPreview = presetPreviewGenerator.GeneratePreview(presetSettings, _maxPresetPreviewSide);
                    // A null result leaves the cache untouched.
                    if (generatedPreview is not null)
                    {
                        // Generation can take time, so the current image is read again. The result
                        // is stored only if it still matches the image the generator was built
                        // for, which keeps previews of a closed image out of the cache.
                        var currentComposerGuid = _composerStorage.CurrentImageComposer?.ImageGuid;
                        if (currentComposerGuid == presetPreviewImageGuid)
                        {
                            AddToCache(key, generatedPreview);
                        }
                    }
                }
            }
        }
    }

    public IPreviewImage GetPresetPreviewImage(Common.ImageProcessing.Primitives.PresetSettings presetSettings, bool isAssistantPreset = false)
    {
        IPreviewImage previewImage = null;
        if (_composerStorage.CurrentImageComposer is not null)
        {
            var imageGuid = _composerStorage.CurrentImageComposer?.ImageGuid;
            var key = GetKey(presetSettings, imageGuid);
            if (TryGetFromCache(key, out var image))
            {
                previewImage = _previewImageFactory.CreatePreview(image);
                // Assistant previews dispose the cached image once wrapped, and its cache entry
                // is emptied so it is generated again.
                if (isAssistantPreset)
                {
                    image.Dispose();
                    AddToCache(key, null);
                }
            }
        }

        return previewImage;
    }

    /// <summary>
    /// On a hit, the cached preview is sent to the render manager with the update flag set; on a
    /// miss nothing is sent.
    /// </summary>
    public void ShowPreview(Common.ImageProcessing.Primitives.PresetSettings presetSettings, bool isPresetSelected, CancellationToken token)
    {
        if (_composerStorage.CurrentImageComposer is not null)
        {
            var imageGuid = _composerStorage.CurrentImageComposer?.ImageGuid;
            var key = GetKey(presetSettings, imageGuid);
            if (TryGetFromCache(key, out var image))
            {
                RaiseShowPreview(isPresetSelected, imageGuid, true, image);
            }
        }
    }

    /// <summary>
    /// Sends no image, only the current guid and flags; the guid is null when no composer is open.
    /// </summary>
    public void ShowCurrentImage(bool isPresetSelected, bool isNeedUpdateImage)
    {
        var imageGuid = _composerStorage.CurrentImageComposer?.ImageGuid;
        RaiseShowPreview(isPresetSelected, imageGuid, isNeedUpdateImage);
    }

    public void ClearCache()
    {
        _cache.Clear();
    }

    private void RaiseShowPreview(bool isPresetSelected, string imageGuid, bool isNeedUpdateImage, ICommonImageInfo image = null)
    {
        _renderManager.SetPresetPreview(new RenderPreviewPresetArgs(imageGuid, isPresetSelected, isNeedUpdateImage, image));
    }

    private static string GetKey(Common.ImageProcessing.Primitives.PresetSettings presetSettings, string imageGuid)
    {
        // A null guid becomes empty. Example: guid "abc", Directory ending in "Styles" and
        // PresetFolder "Warm.preset" give "abcStylesWarm".
        return (imageGuid ?? string.Empty) + Path.GetFileName(presetSettings.Directory) + Path.GetFileNameWithoutExtension(presetSettings.PresetFolder);
    }

    private void AddToCache(string preset, ICommonImageInfo imageInfo)
    {
        _cache.Add(preset, imageInfo);
    }

    /// <summary>
    /// An entry stored as null is reported as a miss, so GetPresetPreviewImage and ShowPreview
    /// never receive a null image.
    /// </summary>
    private bool TryGetFromCache(string preset, out ICommonImageInfo image)
    {
        image = null;
        if (_cache.TryGetValue(preset, out var value) && value is not null)
        {
            image = value;
            return true;
        }

        return false;
    }
}
