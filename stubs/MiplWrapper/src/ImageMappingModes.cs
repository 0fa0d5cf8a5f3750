// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: layer image mapping.
namespace MiplWrapper
{
    public enum ImageMappingModes
    {
        FillImage,
        ZoomFill
    }
}
