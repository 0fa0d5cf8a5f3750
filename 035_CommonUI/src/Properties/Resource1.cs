/*
 * Each property read opens a new Bitmap from the manifest resource named namespace plus file name,
 * for example Common.UI.Properties.clone_2x.png.
 */
using System.Drawing;

namespace Common.UI.Properties;

/// <summary>
/// Bitmaps embedded in this assembly under Common.UI.Properties.
/// </summary>
internal static class Resource1
{
    internal static Bitmap crop_tools_2x => GetBitmap("crop_tools_2x.png");

    internal static Bitmap clone_2x => GetBitmap("clone_2x.png");

    internal static Bitmap Erase_2x => GetBitmap("Erase_2x.png");

    private static Bitmap GetBitmap(string name) =>
        new(typeof(Resource1).Assembly.GetManifestResourceStream(typeof(Resource1).Namespace + "." + name));
}
