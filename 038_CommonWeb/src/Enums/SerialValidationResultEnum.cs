/*
 * Outcome codes of serial-number validation, each pinned to an explicit number: 0 means success,
 * positive values are distinct failures, and ResultUndefined sits at -1 outside that range.
 */
namespace Common.Web.Enums
{
    public enum SerialValidationResultEnum
    {
        ResultUndefined = -1,
        SuccessfullyValidated = 0,
        InvalidSerialNumberError = 1,
        InvalidUserNameError = 2,
        MacAddressesLimitOverflowError = 3,
        NoSuchMacAddressInDBError = 4,
        InvalidEmailAddressInDBError = 5,
        ConnectionToDBFailed = 6,
        StoredFunctionCallFailed = 7,
        SerialOnlyForDiscount = 8,
        ConnectionToServerFailed = 9
    }
}
