using Common.Infrastructure.ImageProcessing.Composer;

namespace Sydalin.Core.Storages
{
    /// <summary>
    /// Application-wide holder of the image composer of the image open in the editor.
    /// </summary>
    public class SydalinStorage
    {
        public IImageComposer CurrentImageComposer { get; set; }
    }
}
