/*
 * 500px privacy choices; Public is 0 and Private 1, uploaded as privacy.
 */
namespace Common.Sharing.Enums
{
    public enum FiveHundredPxPrivacyEnum
    {
        Public,
        Private,
    }
}
