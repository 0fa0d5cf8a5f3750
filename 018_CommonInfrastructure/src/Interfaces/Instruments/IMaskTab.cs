/*
 * Selects a mask tab by NavigationToViewEnum and raises NavigateMaskTab with the same enum type.
 */
using Common.Infrastructure.Enums;
using System;

namespace Common.Infrastructure.Interfaces.Instruments
{
	public interface IMaskTab
	{
		void SelectMaskTab(NavigationToViewEnum viewEnum);

		event Action<NavigationToViewEnum> NavigateMaskTab;
	}
}
