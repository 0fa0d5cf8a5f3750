/*
 * Key status codes; the values are explicit and not contiguous, so NotAllowedDevice is 3 even
 * though it is declared last.
 */
namespace Common.Web.Enums
{
    public enum ChineseKeyStatusEnum
    {
        Error = -1,
        Valid = 0,
        NotActivationCode = 1,
        Deactivated = 5,
        KeyExpired = 6,
        WrongEmail = 10,
        NotAllowedDevice = 3,
    }
}
