// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: converts engine images to WPF images.
namespace MiplWrapper
{
    public interface IConvertImageHelper
    {
    }
}
