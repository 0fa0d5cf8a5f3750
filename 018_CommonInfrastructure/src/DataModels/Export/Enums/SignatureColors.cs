/*
 * Two signature colours: White is 0 and Black is 1.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
    [System.Serializable]
    public enum SignatureColors
    {
        White, Black
    }
}
