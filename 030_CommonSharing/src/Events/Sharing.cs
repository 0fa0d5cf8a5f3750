/*
 * Declares Prism pub-sub events carrying a bool flag and a BitmapSource.
 */
using System.Windows.Media.Imaging;
using Prism.Events;

namespace Common.Sharing.Events;

public static class Sharing {
    public class RenderStateChanged : PubSubEvent<bool>;

    public class GLImageControlImageChanged : PubSubEvent<BitmapSource>;
}
