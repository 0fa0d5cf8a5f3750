/*
 * Builds the crop, clone-stamp and erase commands lazily. Each is created on first read, cached in
 * its field and reused afterwards. Each forwards Execute to the matching tools mediator command
 * and asks its own CanExecute method whether it may run.
 */
namespace Common.UI.Controls.ViewModels
{
    using Prism.Commands;

    /// <summary>
    /// The tools menu commands; each runs the matching tools mediator command.
    /// </summary>
    public partial class ToolsViewModel
    {
        public DelegateCommand CropToolsModeCommand =>
            _cropToolsModeCommand ?? (_cropToolsModeCommand = new DelegateCommand(() => _mediatorContainer.ToolsCommands.Crop.Execute(), CanExecuteCropToolsModeCommand));

        public DelegateCommand CloneToolsStampModeCommand =>
            _cloneToolsStampModeCommand ?? (_cloneToolsStampModeCommand = new DelegateCommand(() => _mediatorContainer.ToolsCommands.CloneNStamp.Execute(), CanExecuteCloneToolsStampModeCommand));

        public DelegateCommand EraseToolsModeCommand =>
            _eraseToolsModeCommandCommand ?? (_eraseToolsModeCommandCommand = new DelegateCommand(() => _mediatorContainer.ToolsCommands.Erase.Execute(), CanExecuteEraseToolsModeCommand));
    }
}
