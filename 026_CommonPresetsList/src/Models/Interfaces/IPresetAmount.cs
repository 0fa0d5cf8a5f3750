/*
 * Declares an integer preset amount: async updates for amount, preview and layer, a read of the
 * layer amount, and a change event.
 */
using System;
using System.Threading.Tasks;

namespace Common.PresetsList.Models.Interfaces
{
    public interface IPresetAmount
    {
        event Action<int> AmountChanged;

        Task UpdateAmountAsync(int amount);
        Task UpdatePreviewAmountAsync(int amount);
        Task UpdateLayerAmountAsync(int amount);
        Task<int> GetCurrentLayerAmountAsync();
    }
}
