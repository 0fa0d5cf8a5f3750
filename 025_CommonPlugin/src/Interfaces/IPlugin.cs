using System.Collections.Generic;
using Common.Plugin.Enums;

namespace Common.Plugin
{
    /// <summary>
    /// Contract for one image-editor integration, keyed by its PluginEnum Id; covers install state,
    /// startup arguments, image import and where the edited result is written.
    /// </summary>
    public interface IPlugin
    {
        PluginEnum Id
        {
            get;
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is can crop.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is can crop; otherwise, <c>false</c>.
        /// </value>
        bool IsCanCrop { get; set; }

        bool CanInstall();

        bool CanUpdate();

        /// <summary>
        /// Returns false when the startup arguments do not select or configure this plugin.
        /// </summary>
        bool Initialize(IEnumerable<string> arguments);

        bool IsInstalled();

        void Install();

        void Uninstall();

        bool IsHostAppRegistered();

        void ImportImage(string fullFilePath);

        /// <summary>
        /// Derives the output file path from the launch arguments.
        /// </summary>
        string GetResultPath(List<string> args);

        void SetApplicationPath(string fileName);
    }
}
