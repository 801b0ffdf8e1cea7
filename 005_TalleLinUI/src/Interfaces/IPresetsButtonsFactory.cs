/*
 * Builds the list of tab buttons, each typed to an ICollectionsTabViewModel.
 */
using System.Collections.Generic;
using FenteNo.Filters.Tabs.Buttons;
using TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;

namespace TalleLin.UI.Interfaces;

public interface IPresetsButtonsFactory
{
    List<ITabButton<ICollectionsTabViewModel>> CreateTabButtons();
}
