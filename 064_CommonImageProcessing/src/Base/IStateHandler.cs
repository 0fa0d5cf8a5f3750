using System.Collections.Generic;
using Common.ImageProcessing.Primitives;

namespace Common.ImageProcessing.Base
{
    public interface IStateHandler
    {
        /// <summary>
        /// Converts the state to the universal form, leaving out the given tools.
        /// </summary>
        ConvertedState ConvertToUniversal(StateSettings stateSettings, string outputPath, IReadOnlyList<string> excludedTools);
    }
}
