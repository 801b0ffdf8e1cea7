/*
 * Drives the layer tool, with the base model fixed to the L5Layers filter type and brush settings
 * kept in a LayerBrushSettings instance. Each mask action first starts navigation to the mask view
 * and then calls the mask manager. Mask visibility lives both in Settings.IsMaskVisible and in the
 * mask manager, and ShowHideMask is the one method here that updates both. Collapsing the tool
 * clears the visibility flag and any refinement mode.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Instruments;
using Common.Core.Models.Instruments.Settings;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Prism.Events;
using FenteNo.Filters.Edits;
using Unity;

namespace TalleLin.UI.Models.Modes
{
    /// <summary>
    /// Модель для работы с инструментом слоя
    /// </summary>
    public class LayerInstrumentModel : BaseInstrumentModel
    {
        private readonly INavigationManager _navigationManager;
        private readonly IMaskManager _maskManager;

        /// <summary>
        /// Always reports a change, so callers that check for filter changes treat this tool as
        /// modified.
        /// </summary>
        public override bool IsFilterChanged() => true;

        public override string EditId => string.Empty;

        protected override InstrumentBrushSettings Settings { get; set; } = new LayerBrushSettings();

        /// <summary>
        /// Unity builds the model with this constructor; the filter type is not injected but fixed
        /// to L5Layers.
        /// </summary>
        [InjectionConstructor]
        public LayerInstrumentModel(IMaskManager maskManager, INavigationManager navigationManager,
            IFiltersAvailabilityProvider filtersAvailabilityProvider, IEventAggregator eventAggregator,
            IDescriptionInfoProvider descriptionInfoProvider) : base(FilterType.L5Layers, filtersAvailabilityProvider,
                eventAggregator, descriptionInfoProvider)
        {
            _navigationManager = navigationManager;
            _maskManager = maskManager;
        }

        public void StartCollapse(IEditsManager editsManager)
        {
            HideMask();

            // Refinement is reset to None on collapse so it is not still active the next time the
            // tool opens.
            if (Settings.RefinementMode != RefinementMode.None)
                Settings.SetRefinementMode(RefinementMode.None);
        }

        /// <summary>
        /// Only the settings flag changes here; the mask manager is not told, unlike in
        /// ShowHideMask.
        /// </summary>
        public void HideMask() => Settings.IsMaskVisible = false;

        public void FillLayerMask()
        {
            // The navigation task is not awaited, so the mask manager call runs right after
            // navigation starts rather than after it completes.
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Mask);
            _maskManager?.FillMask();
        }

        public void InvertLayerMask()
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Mask);
            _maskManager?.InvertMask();
        }

        public void ClearLayerMask()
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Mask);
            _maskManager?.ClearMask();
        }

        public void CopyLayerMask() { }

        public void PasteLayerMask() { }

        public override void NavigateToMask() { }

        public override void NavigateToAdjustments(int previousFilterTabIndex, int filterTabIndex) { }

        public void ShowHideMask(bool isShow)
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Mask);
            Settings.IsMaskVisible = isShow;
            _maskManager.SetShowMask(isShow);
        }
    }
}
