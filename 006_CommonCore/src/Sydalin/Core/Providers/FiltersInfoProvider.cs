using System;
using System.IO;
using Common.Core.Interfaces.Filters;

namespace Sydalin.Core.Providers
{
    /// <summary>
    /// Reads the effects info plist that ships beside the program.
    /// </summary>
    public class FiltersInfoProvider : IFiltersInfoProvider
    {
        private const string FiltersInfoFileName = "EffectsInfo.plist";

        public byte[] GetFiltersInfo()
        {
            return File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FiltersInfoFileName));
        }
    }
}
