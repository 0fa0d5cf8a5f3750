// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project.
namespace MiplWrapper
{
    public enum MiplReaderErrorCode
    {
        IR_OK,
        IR_FILE_NOT_EXIST,
        IR_NOT_SUPPORTED_FORMAT,
        IR_NOT_SUPPORTED_IMAGE_SIZE
    }
}
