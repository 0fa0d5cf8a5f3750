/*
 * Message box button choices. Value 2 is skipped, No, Cancel and Yes follow as 5 to 7, and OkOnly
 * and OkCancel are aliases of OK and OKCancel.
 */
namespace Common.Infrastructure.Enums.Dialogs;

public enum CustomMessageBoxButton
{
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4,
    No,
    Cancel,
    Yes,
    OkOnly = OK,
    OkCancel = OKCancel,
}
