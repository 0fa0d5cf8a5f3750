// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project.
namespace MiplWrapper
{
    public delegate void ImageInpaintProgressDelegate(int progress);
}
