/*
 * Whether a signature is an image or text; Image is 0.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
    [System.Serializable]
    public enum SignatureTypes
    {
        Image, Text
    }
}
