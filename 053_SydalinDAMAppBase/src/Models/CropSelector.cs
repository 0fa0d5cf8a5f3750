/*
 * Implements crop selection by asking the shared navigation manager to switch to the crop tool
 * module.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.AppBase.Models
{
	internal class CropSelector : ICropSelector
	{
		/// <inheritdoc />
		public void GoToCrop() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.CropTool);
	}
}
