/*
 * Supplies a fixed list of navigation views, read through IPanelsVisibilitySettings, in which
 * panels are to be hidden.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;

namespace TalleLin.UI.Helpers;

internal class L5PanelsVisibilitySettings : IPanelsVisibilitySettings
{
	/// <summary>
	/// Each instance builds its own list; only a getter is exposed, yet the list object itself can
	/// still be changed by whoever reads it.
	/// </summary>
	public List<NavigationToViewEnum> ModesToHidePanels { get; } = new List<NavigationToViewEnum>
	{
		NavigationToViewEnum.EmptyView,
		NavigationToViewEnum.MainLayout,
		NavigationToViewEnum.GenerativeMode,
		NavigationToViewEnum.CubeLUTMode,
		NavigationToViewEnum.SuperGrainMode,
		NavigationToViewEnum.BackgroundReplacementMode,
		NavigationToViewEnum.BackgroundReplacementSelectedBackground,
		NavigationToViewEnum.BackgroundReplacementRemoveBackground,
		NavigationToViewEnum.BackgroundReplacementAddBackground,
		NavigationToViewEnum.SelectImageReplacementMode,
		NavigationToViewEnum.ReviewImageMode,
		NavigationToViewEnum.EditPresetMode,
		NavigationToViewEnum.AIMask,
		NavigationToViewEnum.AIMaskSelectOption,
		NavigationToViewEnum.AIMaskRemoveOption
	};
}
