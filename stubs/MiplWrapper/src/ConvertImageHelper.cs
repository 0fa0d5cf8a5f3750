// Stand-in for the MiplWrapper image engine library, written for this project.
namespace MiplWrapper
{
    public class ConvertImageHelper : IConvertImageHelper
    {
    }
}
