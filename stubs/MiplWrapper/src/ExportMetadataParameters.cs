// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: metadata written with an export.
namespace MiplWrapper
{
    public class ExportMetadataParameters
    {
        public int XResolution { get; set; }
        public int YResolution { get; set; }
        public int ResolutionUnit { get; set; }
        public string ToolName { get; set; }
        public int Rating { get; set; }
    }
}
