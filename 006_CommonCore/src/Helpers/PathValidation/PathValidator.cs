/*
 * Path validator that hands the dialog creator it is given to BasePathValidator, with
 * FileOverwriteEnum.None as its overwrite mode.
 */
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;

namespace Common.Core.Helpers.PathValidation
{
    public class PathValidator : BasePathValidator
    {
        public PathValidator(IDialogCreator dialogCreator) : base(dialogCreator, FileOverwriteEnum.None)
        {
        }
    }
}
