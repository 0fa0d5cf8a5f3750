/*
 * Flag set of dialog results. Checked is the top bit, so it combines with a button; for example,
 * Yes|Checked is 0x80000020.
 */
namespace Common.Infrastructure.Enums.Dialogs;

[Flags]
public enum DialogResult : uint
{
    None = 0,
    OK = 1,
    Cancel = 2,
    Abort = 4,
    Retry = 8,
    Ignore = 16,
    Yes = 32,
    No = 64,
    Checked = 0x80000000
}
