/*
 * Contract for tracking a preset amount, including a separate preview amount, and announcing
 * changes to it.
 */
using System;

namespace Common.PresetsList.Models.Interfaces
{
	public interface INewPresetAmount
	{
		event Action<int> AmountChanged;
		
		void UpdateAmount(int amount);
		
		void UpdatePreviewAmount(int amount);
	}
}
