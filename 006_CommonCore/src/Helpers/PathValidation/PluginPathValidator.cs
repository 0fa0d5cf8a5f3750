using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;

namespace Common.Core.Helpers.PathValidation
{
    /// <summary>
    /// Validator whose base is given FileOverwriteEnum.OverwriteForAll as its overwrite mode.
    /// </summary>
    public class PluginPathValidator : BasePathValidator
    {
        public PluginPathValidator(IDialogCreator dialogCreator) : base(dialogCreator, FileOverwriteEnum.OverwriteForAll)
        {
        }
    }
}
