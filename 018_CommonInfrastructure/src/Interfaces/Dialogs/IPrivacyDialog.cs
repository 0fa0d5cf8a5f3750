/*
 * Shows the privacy dialog asynchronously; callers await a PrivacyDialogResult.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Structures.Dialog;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IPrivacyDialog
    {
        Task<PrivacyDialogResult> ShowPrivacyDialog();
    }
}
