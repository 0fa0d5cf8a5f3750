using Common.Core.Interfaces;
using MiplWrapper;

namespace Sydalin.Core.Documents
{
    /// <summary>
    /// An editor document that is created first and gets its image when the image has loaded.
    /// </summary>
    public interface ISydalinImageDocument : IImageDocument
    {
        void InitOriginal(IMiplImage image);
    }
}
