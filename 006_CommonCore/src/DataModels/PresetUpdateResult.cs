using System.Threading;
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels
{
    /// <summary>
    /// A rendered preset preview and the token of the request that asked for it.
    /// </summary>
    public class PresetUpdateResult
    {
        private readonly CancellationToken _token;

        public PresetUpdateResult(CancellationToken token, BitmapSource image)
        {
            _token = token;
            Image = image;
        }

        public BitmapSource Image { get; }

        public bool IsCanceled => _token.IsCancellationRequested;
    }
}
