/*
 * Instrument model for presets: it binds the base model to FilterType.Preset and reports an empty
 * edit id. It completes both navigation hooks at once and turns the mask and adjustments
 * navigation overrides into no-ops.
 */
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Models.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;

namespace TalleLin.UI.Models.RightPanel
{
    public class PresetModel : BaseInstrumentModel, INavigateAwareAsync
    {
        public override string EditId => string.Empty;

        public PresetModel(IFiltersAvailabilityProvider filtersAvailabilityProvider, IEventAggregator eventAggregator, IDescriptionInfoProvider descriptionInfoProvider) 
            : base(FilterType.Preset, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
        {
        }

        /// <summary>
        /// Returns an already completed task, so awaiting navigation into presets does no work.
        /// </summary>
        public Task OnNavigateToAsync()
        {
            return Task.CompletedTask;
        }

        public Task OnNavigateFromAsync()
        {
            return Task.CompletedTask;
        }

        public override void NavigateToMask() { }

        public override void NavigateToAdjustments(int previousFilterTabIndex, int filterTabIndex) { }
    }
}
