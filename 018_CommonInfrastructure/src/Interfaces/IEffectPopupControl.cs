/*
 * A control that exposes settable popup placement data through IPopupInfo.
 */
namespace Common.Infrastructure.Interfaces
{
	public interface IEffectPopupControl
	{
		IPopupInfo PopupInfo { get; set; }
	}
}
