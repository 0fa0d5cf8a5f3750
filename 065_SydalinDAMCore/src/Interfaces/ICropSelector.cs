/*
 * Exposes a single parameterless GoToCrop call with no result.
 */
namespace Sydalin.DAM.Core.Interfaces
{
    public interface ICropSelector
    {
        void GoToCrop();
    }
}
