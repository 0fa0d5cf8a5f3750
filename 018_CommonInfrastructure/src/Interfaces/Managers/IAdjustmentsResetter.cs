/*
 * Declares one Task-returning operation that resets adjustments on the selected image.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Managers
{
    public interface IAdjustmentsResetter
    {
        Task ResetAdjustmentForSelectedImageAsync();
    }
}
