using Prism.Commands;
using TalleLin.Core.Templates.Models;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.ContextMenu
{
    public partial class TemplateContextMenuFactory
    {
        /// <summary>
        /// Edits the look; the validator decides whether it can be edited now.
        /// </summary>
        private DelegateCommandBase CreateEditCommand(INewPresetModel templateModel)
        {
            return new DelegateCommand(templateModel.Edit, () => _templateCommandValidator.CanEdit(templateModel));
        }
    }
}
