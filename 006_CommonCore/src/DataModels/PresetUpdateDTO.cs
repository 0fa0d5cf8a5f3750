using System.Threading;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets.Models;

namespace Common.Core.DataModels
{
    /// <summary>
    /// A request for a preset preview: the preset, the preview settings and the source that
    /// cancels it.
    /// </summary>
    public class PresetUpdateDTO
    {
        public PresetUpdateDTO(IFiltersGroupDTO preset, IPreviewSettings settings, CancellationTokenSource cancellationToken)
        {
            Preset = preset;
            Settings = settings;
            CancellationToken = cancellationToken;
        }

        public IFiltersGroupDTO Preset { get; }
        public IPreviewSettings Settings { get; }
        public CancellationTokenSource CancellationToken { get; }
    }
}
