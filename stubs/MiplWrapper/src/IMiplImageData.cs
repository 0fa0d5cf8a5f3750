// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: image pixel data.
namespace MiplWrapper
{
    public interface IMiplImageData
    {
        System.Drawing.Size GetSize();
    }
}
