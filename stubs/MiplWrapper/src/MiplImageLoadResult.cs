// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: the outcome of opening an image.
namespace MiplWrapper
{
    public class MiplImageLoadResult
    {
        public MiplReaderErrorCode LoadResult { get; set; }
        public IMiplImage Image { get; set; }
    }
}
