/*
 * Computes the top bar button state for the current view. Outside onboarding mode it first writes
 * a baseline. In that baseline the crop button is hidden when isPhotoshopPlugin is true; crop,
 * full screen, search and panels view are off; catalog navigation, module change, library change
 * and share are on. Each view's case then overrides parts of it. IsAllButtonEnabled and
 * IsLeftPanelVisible are not in the baseline, so views that do not set them keep the state
 * object's earlier values. In onboarding mode nothing changes.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Models;

namespace TalleLin.UI.Models.TopToolbar
{
	public class L5TopBarButtonsStateManager : ITopBarButtonsStateManager
    {
		public void SetState(NavigationToViewEnum view, TopBarButtonsState topBarButtonsState, bool isPhotoshopPlugin)
		{
			if (!topBarButtonsState.IsOnboardingMode)
			{
				// The crop button is visible unless isPhotoshopPlugin is true or GenOutpaint hides
				// it below; for example, Develop with the flag set has crop enabled but the button
				// hidden.
				topBarButtonsState.IsCropButtonVisible = !isPhotoshopPlugin;
				topBarButtonsState.IsEnabledCrop = false;
				topBarButtonsState.IsFullScreenEnabled = false;
				topBarButtonsState.IsSearchButtonVisible = false;
				topBarButtonsState.IsCatalogNavigationEnabled = true;
				topBarButtonsState.IsRightPanelModuleChangeEnabled = true;
				topBarButtonsState.IsLibraryPanelChangeEnabled = true;
				topBarButtonsState.IsPanelsViewButtonVisible = false;
				topBarButtonsState.IsEnabledShare = true;
				switch (view)
				{
					// These views, and any view not listed in this switch, keep the baseline
					// unchanged.
					case NavigationToViewEnum.BatchRename:
					case NavigationToViewEnum.Collection:
					case NavigationToViewEnum.Settings:
					case NavigationToViewEnum.Export:
					case NavigationToViewEnum.Mask:
					case NavigationToViewEnum.AddImageForMask:
					case NavigationToViewEnum.AddLayer:
					case NavigationToViewEnum.Initialization:
					case NavigationToViewEnum.AddNewLayer:
					case NavigationToViewEnum.Account:
					case NavigationToViewEnum.Credits:
					case NavigationToViewEnum.Login:
					case NavigationToViewEnum.Logout:
                        break;
					// GenOutpaint hides the crop button even when isPhotoshopPlugin is false, and
					// it is the only view that shows the search button.
					case NavigationToViewEnum.GenOutpaint:
						topBarButtonsState.IsAllButtonEnabled = true;
						topBarButtonsState.IsLeftPanelVisible = false;
						topBarButtonsState.IsCatalogNavigationEnabled = true;
						topBarButtonsState.IsEnabledShare = true;
						topBarButtonsState.IsCropButtonVisible = false;
						topBarButtonsState.IsSearchButtonVisible = true;
                        break;
					case NavigationToViewEnum.Portals:
						topBarButtonsState.IsEnabledShare = false;
                        break;
					case NavigationToViewEnum.Catalog:
						topBarButtonsState.IsEnabledShare = false;
                        break;
					case NavigationToViewEnum.Presets:
					case NavigationToViewEnum.AI:
						topBarButtonsState.IsEnabledShare = false;
                        break;
					// Welcome is the only view that turns IsAllButtonEnabled off.
					case NavigationToViewEnum.Welcome:
						topBarButtonsState.IsAllButtonEnabled = false;
						topBarButtonsState.IsEnabledShare = false;
                        break;
					// Develop is the only view that turns full screen on, and the only one that
					// enables crop while keeping catalog navigation on.
					case NavigationToViewEnum.Develop:
						topBarButtonsState.IsPanelsViewButtonVisible = true;
						topBarButtonsState.IsFullScreenEnabled = true;
						topBarButtonsState.IsAllButtonEnabled = true;
						topBarButtonsState.IsEnabledCrop = true;
						topBarButtonsState.IsCatalogNavigationEnabled = true;
                        break;
					// Filters, the Brushes group and Adjustments all set the same values: left
					// panel hidden, all buttons and crop enabled, panels view button shown,
					// catalog navigation off.
					case NavigationToViewEnum.Filters:
						topBarButtonsState.IsLeftPanelVisible = false;
						topBarButtonsState.IsAllButtonEnabled = true;
						topBarButtonsState.IsEnabledCrop = true;
						topBarButtonsState.IsPanelsViewButtonVisible = true;
						topBarButtonsState.IsCatalogNavigationEnabled = false;
                        break;
					case NavigationToViewEnum.Brushes:
					case NavigationToViewEnum.AIAdjustments:
					case NavigationToViewEnum.PresetApply:
						topBarButtonsState.IsLeftPanelVisible = false;
						topBarButtonsState.IsAllButtonEnabled = true;
						topBarButtonsState.IsEnabledCrop = true;
						topBarButtonsState.IsPanelsViewButtonVisible = true;
						topBarButtonsState.IsCatalogNavigationEnabled = false;
                        break;
					case NavigationToViewEnum.Adjustments:
						topBarButtonsState.IsLeftPanelVisible = false;
						topBarButtonsState.IsAllButtonEnabled = true;
						topBarButtonsState.IsEnabledCrop = true;
						topBarButtonsState.IsPanelsViewButtonVisible = true;
						topBarButtonsState.IsCatalogNavigationEnabled = false;
                        break;
					// Crop and RotateCrop set the same values, including share turned off.
					case NavigationToViewEnum.Crop:
						topBarButtonsState.IsLeftPanelVisible = false;
						topBarButtonsState.IsEnabledCrop = true;
						topBarButtonsState.IsAllButtonEnabled = true;
						topBarButtonsState.IsEnabledShare = false;
						topBarButtonsState.IsCatalogNavigationEnabled = false;
                        break;
					case NavigationToViewEnum.RotateCrop:
						topBarButtonsState.IsLeftPanelVisible = false;
						topBarButtonsState.IsEnabledCrop = true;
						topBarButtonsState.IsAllButtonEnabled = true;
						topBarButtonsState.IsEnabledShare = false;
						topBarButtonsState.IsCatalogNavigationEnabled = false;
                        break;
					case NavigationToViewEnum.Layers:
						topBarButtonsState.IsEnabledShare = false;
                        break;
					// LayerMask is the only view that sets the left panel visible.
					case NavigationToViewEnum.LayerMask:
						topBarButtonsState.IsLeftPanelVisible = true;
						topBarButtonsState.IsAllButtonEnabled = true;
						topBarButtonsState.IsEnabledShare = false;
						topBarButtonsState.IsEnabledCrop = true;
						topBarButtonsState.IsCatalogNavigationEnabled = false;
                        break;
					// Only this view blocks switching the right panel module.
					case NavigationToViewEnum.WebViewAdditional:
						topBarButtonsState.IsRightPanelModuleChangeEnabled = false;
                        break;
				}
			}
		}
    }
}
