/*
 * Tab button for the presets collections view. Clicking does nothing itself, and the checked state
 * is copied into the tab view model's IsSelected.
 */
using Common.MVVM;
using FenteNo.Filters.Tabs.Buttons;
using FenteNo.Filters.Tabs.Content.Interfaces;

namespace TalleLin.UI.ViewModels.RightPanel.Templates
{
    public class TabCollectionsViewModel : TabButtonViewModel<PresetsCollectionsViewModel>
    {
        public TabCollectionsViewModel(PresetsCollectionsViewModel tabViewModel)
            : base(tabViewModel)
        {
        }

        public override void Click()
        {
        }

        protected override void SetTabIsChecked(bool value)
        {
            TabViewModel.IsSelected = value;
        }
    }
}
