/*
 * Print targets; FormPrint, Pdf and Jpeg are aliases sharing the three values.
 */
namespace Common.Infrastructure.DataModels.Print.Enums
{
    [System.Serializable]
    public enum PrintDestinations
    {
        Printer,
        PdfFile,
        JpegFile,
        FormPrint = Printer,
        Pdf = PdfFile,
        Jpeg = JpegFile
    }
}
