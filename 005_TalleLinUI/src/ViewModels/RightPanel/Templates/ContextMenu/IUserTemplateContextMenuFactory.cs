/*
 * Builds context menu items for a template model from commands the caller supplies. User
 * collection templates are built from four commands and legacy templates from a delete command
 * alone, so the factory never creates commands itself.
 */
using System.Collections.Generic;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using TalleLin.Core.Templates.Models;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.ContextMenu;

public interface IUserTemplateContextMenuFactory
{
    IEnumerable<ICommonMenuItem> GetUserCollectionTemplateMenu(INewPresetModel templateModel, 
                                                               DelegateCommandBase saveAsNewCommand,
                                                               DelegateCommandBase renameCommand,
                                                               DelegateCommandBase deleteCommand,
                                                               DelegateCommandBase showInExplorerCommand);
    
    IEnumerable<ICommonMenuItem> GetLegacyTemplateMenu(INewPresetModel templateModel, 
                                                       DelegateCommandBase deleteCommand);
}
