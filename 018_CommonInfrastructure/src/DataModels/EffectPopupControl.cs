/*
 * WPF UserControl whose only addition is a settable PopupInfo, which stays null until assigned.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.Infrastructure.DataModels
{
    public class EffectPopupControl : UserControl
    {
        public PopupInfo PopupInfo { get; set; }
    }
}
