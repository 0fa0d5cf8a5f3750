/*
 * Describes an instrument view model that raises property change notifications, can be highlighted
 * and collapsed, exposes use and delete commands and an icon colour, and can reset itself to
 * defaults.
 */
using System.ComponentModel;
using Prism.Commands;

namespace Sydalin.DAM.Infrastructure.ViewModels.Instruments
{
    public interface IInstrument : INotifyPropertyChanged, IHighlightable, ICollapsible
    {
        string DebugDisplay { get; }

        bool IsLocalAdjustment { get; }

        bool IsAccessible { get; }

        string IconColor { get; set; }

        DelegateCommand<bool?> IsUseCommand { get; }

        DelegateCommand DeleteCommand { get; }
        public void SetDefaults();
    }
}
