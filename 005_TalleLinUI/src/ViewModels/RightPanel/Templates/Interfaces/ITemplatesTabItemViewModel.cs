/*
 * Pairs a template category with the view models of the collections under it.
 */
using System.Collections.Generic;
using TalleLin.Core.Templates.Models;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;

public interface ITemplatesTabItemViewModel
{
    INewTemplateCategoryModel TemplateCategory { get; }
    IEnumerable<ITemplateCollectionViewModel> TemplatesCollection { get; }
}
