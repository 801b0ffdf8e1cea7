/*
 * Builds context menu items for a preset, pairing each translated title with a command chosen by
 * the preset's type. Both methods are iterators, so nothing is built until the caller enumerates
 * the result. When a type does not get an action, the helper returns a null command, and
 * CreateMenuItem turns it into a null entry in the sequence rather than dropping it. User presets
 * get Edit, Rename, Delete and, outside Windows Store builds, Show in Explorer. External presets
 * get only a Delete entry.
 */
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using TalleLin.Core.Templates.Models;
using TalleLin.UI.Helpers;
using System.Collections.Generic;
using ICommonMenuItem = Common.UI.Interfaces.MenuItems.ICommonMenuItem;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.ContextMenu
{
    /// <summary>
    /// фабрика контекстного меню
    /// </summary>
    public partial class TemplateContextMenuFactory : IUserTemplateContextMenuFactory
    {
        private readonly IApplicationInfo _applicationInfo;
        private readonly ITemplateCommandValidator _templateCommandValidator;

        public TemplateContextMenuFactory(IApplicationInfo applicationInfo, ITemplateCommandValidator templateCommandValidator)
        {
            _applicationInfo = applicationInfo;
            _templateCommandValidator = templateCommandValidator;
        }

        /// <summary>
        /// Получить контекстное меню для пользовательских пресетов
        /// </summary>
        /// <param name="templateModel">model пресета, для которого строится меню</param>
        /// <param name="saveAsNewCommand">команда сохранения</param>
        /// <param name="renameCommand">команда переименования</param>
        /// <param name="deleteCommand">команда удаления</param> 
        /// <param name="showInExplorerCommand">команда показа в проводнике</param>
        public IEnumerable<ICommonMenuItem> GetUserCollectionTemplateMenu(INewPresetModel templateModel, DelegateCommandBase saveAsNewCommand, DelegateCommandBase renameCommand, DelegateCommandBase deleteCommand, DelegateCommandBase showInExplorerCommand)
        {
            // The null check runs only when enumeration starts, and a null model gives an empty
            // sequence.
            if (templateModel != null)
            {
                // For a non-user preset this yields null for Edit and Rename, and callers see
                // those nulls among the items.
                yield return CreateMenuItem("Edit".Translate(), GetEditCommand(templateModel));
                yield return CreateMenuItem("Rename".Translate(), GetRenameCommand(templateModel, renameCommand));
                yield return CreateMenuItem("Delete".Translate(), GetDeleteCommand(templateModel, deleteCommand));

                // Store builds leave out Show in Explorer completely, instead of yielding a null
                // item for it.
                if (!_applicationInfo.IsWindowsStore)
                {
                    yield return CreateMenuItem("Show in Explorer".Translate(), GetShowInExplorerCommand(templateModel, showInExplorerCommand));
                }
            }
        }

        /// <summary>
        /// Получить контекстное меню для импортированных и встроенных пресетов
        /// </summary>
        /// <param name="templateModel">model пресета, для которого строится меню</param>
        /// <param name="deleteCommand">команда удаления</param>
        public IEnumerable<ICommonMenuItem> GetLegacyTemplateMenu(INewPresetModel templateModel, DelegateCommandBase deleteCommand)
        {
            if (templateModel != null)
            {
                yield return CreateMenuItem("Delete".Translate(), GetDeleteCommand(templateModel, deleteCommand));
            }
        }

        private static ICommonMenuItem CreateMenuItem(string name, DelegateCommandBase command)
        {
            // A null command gives a null item instead of a disabled one.
            return command is null ? null : new SelectableMenuItem(name, command);
        }

        /// <summary>
        /// The parameter named saveCommand receives the rename command passed by
        /// GetUserCollectionTemplateMenu.
        /// </summary>
        private static DelegateCommandBase GetRenameCommand(INewPresetModel templateModel, DelegateCommandBase saveCommand)
        {
            return templateModel.PresetType == PresetType.User
                ? saveCommand
                : null;
        }

        private static DelegateCommandBase GetDeleteCommand(INewPresetModel templateModel, DelegateCommandBase deleteCommand)
        {
            // User and External presets share the same delete command, and every other type gets
            // null.
            return templateModel.PresetType switch
            {
                PresetType.User => deleteCommand,
                PresetType.External => deleteCommand,
                _ => null,
            };
        }

        private static DelegateCommandBase GetShowInExplorerCommand(INewPresetModel templateModel, DelegateCommandBase showInExplorerCommand)
        {
            return templateModel.PresetType == PresetType.User
                ? showInExplorerCommand
                : null;
        }

        /// <summary>
        /// The call in GetUserCollectionTemplateMenu passes no editCommand, so a user preset gets a
        /// fresh command from CreateEditCommand each time the menu is built.
        /// </summary>
        private DelegateCommandBase GetEditCommand(INewPresetModel templateModel, DelegateCommandBase editCommand = null)
        {
            return templateModel.PresetType == PresetType.User
                ? editCommand ?? CreateEditCommand(templateModel)
                : null;
        }
    }
}
