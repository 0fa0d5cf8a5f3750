using System.Collections.Generic;
using System.IO;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Enums.Plugin;

namespace Common.Plugin.Plugins
{
    /// <summary>
    /// Real (not fake) 'Visual Studio'/'Android Studio' adapter for Common.Plugin.Core in Adobe plugin's project.
    /// Required to have common names of methods/fields/properties as in Common.Plugin.Core.BasePlugin.cs
    /// </summary>
    internal class GenericPlugin : BasePluginAdapter
    {
        /// <summary>
        /// Fixes the id to PluginOpenBpp; the base fills every other dependency with null.
        /// </summary>
        public GenericPlugin(IApplicationInfo applicationInfo, IPluginHelper pluginHelper)
            : base(applicationInfo, PluginEnum.PluginOpenBpp, pluginHelper)
        {
        }

        /// <inheritdoc />
        public override bool IsInstallable => false;

        /// <summary>
        /// Gets generated with host core save path of file when user is saving it in host app.
        /// </summary>
        /// <param name="args">Launching arguments.</param>
        /// <returns>Path to file.</returns>
        public override string GetResultPath(List<string> args)
        {
            // If the target marker is absent, IndexOf returns -1 and the next line reads args[0]
            // as the path; if the marker is last, args[targetIndex + 1] throws.
            var targetIndex = args.IndexOf(_targetName);
            string targetPath = args[targetIndex + 1];
            string fileName = Path.GetFileNameWithoutExtension(targetPath);
            // Spaces are removed so the app name forms one token in the file name.
            string replaceApp = _appName.Replace(" ", "");
            // For "photo.png" with app name "My App", this gives "photo_MyApp-edit".
            string fileAlias = $"{fileName}_{replaceApp}-edit";
            // Only the file name part is rewritten; the folder part of the path is kept as it is.
            string folderPart = targetPath.Substring(0, targetPath.Length - Path.GetFileName(targetPath).Length);
            return folderPart + fileAlias + Path.GetExtension(targetPath);
        }
    }
}
