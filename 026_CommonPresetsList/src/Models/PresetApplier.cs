/*
 * Applies a preset folder to the current image composer and passes the storage's render
 * notification on to this class's own subscribers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing;

namespace Common.PresetsList.Models;

public class PresetApplier
{
    private readonly IImageComposerStorage _composerStorage;

    public event Action? PresetRendered;

    public PresetApplier(IImageComposerStorage composerStorage)
    {
        _composerStorage = composerStorage;
        _composerStorage.PresetRendered += OnPresetRendered;
    }

    public void ApplyTemplate(string uuid, string path, string directoryName, string name, float amount)
    {
        var directoryInfo = new DirectoryInfo(Path.Combine(path, directoryName));

        // The parent folder gets the Windows extended-length path prefix; when there is no parent,
        // null joins as an empty string and only the prefix remains.
        var settings = new PresetSettings(@"\\?\" + directoryInfo.Parent?.FullName, directoryInfo.Name, amount);

        // Nothing happens when no composer is current.
        _composerStorage.CurrentImageComposer?.ApplyWhitePreset(uuid, settings, name, new List<string>());
    }

    private void OnPresetRendered()
    {
        PresetRendered?.Invoke();
    }
}
