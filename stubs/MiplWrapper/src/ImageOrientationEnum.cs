// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: orientation values.
namespace MiplWrapper
{
    /// <summary>
    /// The eight image orientations, numbered as in EXIF (1..8). Callers use several names for the
    /// same orientation; each name is kept.
    /// </summary>
    public enum ImageOrientationEnum
    {
        Horizontal = 1,
        Identity = Horizontal,
        Rotate_0 = Horizontal,
        ImageOrientation0 = Horizontal,
        KMipImageOrientationTopLeft = Horizontal,
        MIPL_IMAGE_NOT_ROTATED = Horizontal,
        IMOR_TOPLEFT = Horizontal,

        FlipHorizontal = 2,
        MirrorHorizontal = FlipHorizontal,
        IMOR_TOPRIGHT = FlipHorizontal,

        Rotate180 = 3,
        IMOR_BOTRIGHT = Rotate180,

        FlipVertical = 4,
        MirrorVertical = FlipVertical,
        IMOR_BOTLEFT = FlipVertical,

        FlipHorizontalRotateLeft = 5,
        MirrorHorizontalRotate270 = FlipHorizontalRotateLeft,
        IMOR_LEFTTOP = FlipHorizontalRotateLeft,

        RotateRight = 6,
        IMOR_RIGHTTOP = RotateRight,

        FlipHorizontalRotateRight = 7,
        MirrorHorizontalRotate90 = FlipHorizontalRotateRight,
        IMOR_RIGHTBOT = FlipHorizontalRotateRight,

        RotateLeft = 8,
        IMOR_LEFTBOT = RotateLeft
    }
}
