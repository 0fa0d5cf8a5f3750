/*
 * Reads the command-line arguments to find which host the program runs under and whether it was
 * started only to run a script. The shared instance reads the process's own arguments on first
 * use, while the public constructor accepts any list. CurrentPlugin is fixed at construction, and
 * every host check is derived from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Loggers;
using Common.Plugin.Enums;

namespace Common.Plugin
{
    /// <summary>
    /// Reads the host arguments the program was started with: "-{Plugin}" starts plug-in mode for
    /// that host, "-exec {name}" runs an elevated install script and quits.
    /// </summary>
    public class PluginHelper : IPluginHelper
    {
        private const string ExecArgument = "-exec";
        private const string ScriptExtension = ".tmp";

        private static readonly Lazy<PluginHelper> _instance =
            new Lazy<PluginHelper>(() => new PluginHelper(Environment.GetCommandLineArgs()));

        private readonly List<string> _arguments;

        public static IPluginHelper Instance => _instance.Value;

        public PluginHelper(IEnumerable<string> arguments)
        {
            // A null argument list is treated as empty, so no flag matches and the program counts
            // as standalone.
            _arguments = arguments?.ToList() ?? new List<string>();
            Plugins = new List<PluginEnum> { PluginEnum.Photoshop, PluginEnum.Lightroom, PluginEnum.PsElements };
            // Hosts are tried in list order, and the first whose flag appears exactly wins. For
            // example, {"app.exe", "-Lightroom"} gives Lightroom, while "-lightroom" matches
            // nothing because List.Contains compares case-sensitively.
            CurrentPlugin = Plugins.FirstOrDefault(p => _arguments.Contains(GetPluginIdArgument(p)), PluginEnum.Standalone);
        }

        public bool IsExternalEditor => CurrentPlugin == PluginEnum.Lightroom;

        public bool IsSilentStart => _arguments.Contains(ExecArgument);

        public PluginEnum CurrentPlugin { get; }

        /// <summary>
        /// The constructor yields only a listed host or Standalone; None and Standalone both count
        /// as not hosted.
        /// </summary>
        public bool IsPluginMode => CurrentPlugin != PluginEnum.Standalone && CurrentPlugin != PluginEnum.None;

        public IList<PluginEnum> Plugins { get; }

        /// <summary>
        /// Runs the script named after "-exec" from the temp folder; the script's exit code becomes
        /// the process exit code.
        /// </summary>
        public void HandleSilentStartup(IPathsProvider pathProvider)
        {
            var index = _arguments.IndexOf(ExecArgument);
            // A name must follow the flag, so "-exec" as the last argument does nothing.
            if (index < 0 || index + 1 >= _arguments.Count)
            {
                return;
            }

            // Only the file-name part of the argument is kept, so the script is looked for
            // directly in the temp folder with .tmp appended. For example, "-exec setup" reads
            // setup.tmp there.
            var scriptPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(_arguments[index + 1]) + ScriptExtension);
            if (!File.Exists(scriptPath))
            {
                Log.Warning("Elevated script not found: " + scriptPath);
                return;
            }

            try
            {
                // The script is copied under the same base name with a .cmd extension for cmd.exe
                // to run, overwriting any earlier copy.
                var commandPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(scriptPath) + ".cmd");
                File.Copy(scriptPath, commandPath, true);
                using (var process = Process.Start(new ProcessStartInfo("cmd.exe", "/c \"" + commandPath + "\"")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                }))
                {
                    process.WaitForExit();
                    Environment.ExitCode = process.ExitCode;
                }

                // The .cmd copy is deleted only after a normal run; if starting or waiting throws,
                // the copy stays and the error is only logged. The .tmp script itself is never
                // removed here.
                File.Delete(commandPath);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Photoshop places the result back into its own canvas, so the image may not be rotated
        /// there.
        /// </summary>
        public bool CheckForAllowRotation()
        {
            return !IsPhotoshopPlugin();
        }

        public bool IsPhotoshopPlugin()
        {
            return CurrentPlugin == PluginEnum.Photoshop || CurrentPlugin == PluginEnum.PsElements;
        }

        public bool IsPluginEnabled(PluginEnum plugin)
        {
            return Plugins.Contains(plugin);
        }

        public string GetPluginIdArgument(PluginEnum plugin)
        {
            // The flag is a dash followed by the enum name; for example, PsElements gives
            // "-PsElements".
            return "-" + plugin;
        }
    }
}
