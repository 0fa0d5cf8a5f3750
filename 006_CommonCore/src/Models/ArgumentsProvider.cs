using System;
using System.Linq;

namespace Common.Core.Models
{
    /// <summary>
    /// Provides access to command-line arguments
    /// </summary>
    public class ArgumentsProvider : IArgumentsProvider
    {
        /// <summary>
        /// Provides arguments
        /// </summary>
        public string[] Args { get; }

        /// <summary>
        /// Argument that allows to generate default debug settings
        /// </summary>
        private const string InitDebugSettingsArgument = "-initDebugSettings";

        /// <summary>
        /// Creates instance
        /// </summary>
        public ArgumentsProvider()
        {
            // Drops the first element, which is the executable path.
            Args = Environment.GetCommandLineArgs().Skip(1).ToArray();
        }
        
        /// <inheritdoc cref="IArgumentsProvider.CheckCreateDefaultDebugSettings"/>
        public bool CheckCreateDefaultDebugSettings()
        {
            // Matching ignores case under the current culture, so "-INITDEBUGSETTINGS" also
            // matches.
            return Args.Contains(InitDebugSettingsArgument, StringComparer.CurrentCultureIgnoreCase);
        }
    }
}
