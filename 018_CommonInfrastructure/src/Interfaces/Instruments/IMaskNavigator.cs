/*
 * Adds to IMaskTab a mask-mode selection and the NavigateToMaskMode event, both keyed by
 * NavigationToViewEnum.
 */
using Common.Infrastructure.Enums;
using System;

namespace Common.Infrastructure.Interfaces.Instruments
{
	public interface IMaskNavigator : IMaskTab
	{
		event Action<NavigationToViewEnum> NavigateToMaskMode;

		void SelectMaskMode(NavigationToViewEnum maskView);
	}
}
