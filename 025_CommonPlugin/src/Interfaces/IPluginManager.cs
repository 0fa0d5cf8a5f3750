/*
 * Declares the plugin manager contract. It exposes read-only state about plugin and smart object
 * mode and the image and result paths, plus settable state for a chosen extra Ps plugin. It also
 * offers a state-change event and methods to initialize from string arguments, list plugins and
 * read or write TIFF frames.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Common.Plugin
{
    public interface IPluginManager
    {
        /// <summary>
        /// Gets the ps extension.
        /// </summary>
        /// <value>
        /// The ps extension.
        /// </value>
        string PsExtension { get; }

        bool IsPluginMode { get; }

        bool IsSmartObjectMode { get; }

        /// <summary>
        /// These three properties, unlike the rest, are settable, so a caller can record the chosen
        /// extra Ps plugin's title and path.
        /// </summary>
        bool IsExportToExtraPsPluginScheduled { get; set; }

        string LastSelectedExtraPsPluginTitle { get; set; }

        string LastSelectedExtraPsPluginPath { get; set; }

        string ResultPath { get; }

        string PresetUuid { get; }

        string OriginalImagePath { get; }

        string OriginalImageName { get; }

        string SmartObjectDocumentPath { get; }

        bool DisplayDialog { get; }

        /// <summary>
        /// Each notification carries a bool value.
        /// </summary>
        event EventHandler<bool> PluginStateChanged;
        
        void Initialize(string[] arguments);
        
        void ImportImage(string fullFilePath);
        
        IEnumerable<IPlugin> GetPluginCollection();
        
        bool IsCanCrop();
        
        void CheckPluginsUpdate();

        IList<string> GetExtraPsPluginsPrimary();

        IList<string> GetExtraPsPluginsSecondary();

        IList<string> GetExtraPsPluginsRecent();

        bool HandleNotInstalledPrimaryPlugin(string pluginTitle);

        /// <summary>
        /// Takes the plugin title and path as separate strings, in the same form as the
        /// LastSelected properties, and returns a BitmapFrame.
        /// </summary>
        BitmapFrame ApplyExtraPsPlugin(BitmapFrame image, string resultPath, string pluginTitle, string pluginPath);

        BitmapFrame GetTiffBitmapFrame(string path);

        /// <summary>
        /// The write counterpart of GetTiffBitmapFrame.
        /// </summary>
        void SaveTiffBitmapFrame(BitmapFrame imageTiff, string path);
    }
}
