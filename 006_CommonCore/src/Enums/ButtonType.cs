/*
 * Three kinds of button: tools, local masking group and history.
 */
namespace Common.Core.Enums
{
    public enum ButtonType
    {
        Tools,
        LocalMaskingGroup,
        History
    }
}
