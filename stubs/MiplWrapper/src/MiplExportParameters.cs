// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: where and how an image is written.
namespace MiplWrapper
{
    public class MiplExportParameters
    {
        public string FileName { get; set; }
        public string OriginalFileName { get; set; }
    }
}
