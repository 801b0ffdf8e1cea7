/*
 * Decides which commands may run on a preset model; rename, save-as and edit are checked at once,
 * and review and edit also have awaitable forms.
 */
using System.Threading.Tasks;
using FenteNo.Filters.Tabs.Content.Interfaces;
using TalleLin.Core.Templates.Models;

namespace TalleLin.UI.Helpers
{
    public interface ITemplateCommandValidator
    {
        bool CanRename(INewPresetModel templateModel);
        bool CanSaveAs(INewPresetModel templateModel);
        Task<bool> CanReviewAsync(INewPresetModel templateModel);
        Task<bool> CanEditAsync(INewPresetModel templateModel);
        bool CanEdit(INewPresetModel templateModel);
    }
}
