/*
 * Reasons a text change is reported: focus loss, Enter, or Escape.
 */
namespace Common.UI
{
    public enum TextChangeReason
    {
        LostFocus,
        KeyEnter,
        KeyEscape
    }
}
