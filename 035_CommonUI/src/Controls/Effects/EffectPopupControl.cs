/*
 * A user control that only adds a settable IPopupInfo for IEffectPopupControl.
 */
using Common.UI.Interfaces;
using System.Windows.Controls;

namespace Common.UI.Controls.Effects
{
    public class EffectPopupControl : UserControl, IEffectPopupControl
    {
        public IPopupInfo PopupInfo { get; set; }
    }
}
