using System.Collections.Generic;
using Common.UI.CategoriesView.Items;
using TalleLin.Core.Templates.Models;
using TalleLin.UI.ViewModels.Base.Interfaces;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;

/// <summary>
/// One category tab together with its collections.
/// </summary>
public interface ITemplatesTabItemViewModel
{
    INewTemplateCategoryModel TemplateCategory { get; }
    IEnumerable<ITemplateCollectionViewModel> TemplatesCollection { get; }
}
