/*
 * An empty class: creating one gives an object with no state.
 */
namespace Common.ImageProcessing
{
    public class PresetInfo
    {
    }
}
