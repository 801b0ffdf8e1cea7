/*
 * Shows the privacy dialog asynchronously; its task brings a PrivacyDialogResult.
 */
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Dialogs;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IPrivacyDialog
    {
        Task<PrivacyDialogResult> ShowPrivacyDialog();
    }
}
