using System;
using System.IO;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Providers
{
    /// <summary>
    /// Ignores the catalog's own files: the catalog file and every file named after it.
    /// </summary>
    public class IgnorePathsProvider : IIgnorePathsProvider
    {
        private readonly string _catalogFilePath;

        public IgnorePathsProvider(string catalogFilePath)
        {
            _catalogFilePath = catalogFilePath;
        }

        public bool IsIgnored(string path) =>
            !string.IsNullOrEmpty(_catalogFilePath) &&
            Path.GetFullPath(path).StartsWith(Path.GetFullPath(_catalogFilePath), StringComparison.OrdinalIgnoreCase);
    }
}
