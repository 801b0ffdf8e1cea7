/*
 * Instrument model whose filter type is chosen by the caller and passed straight to the base model
 * with the availability, event and description services; beyond that it only reports an empty edit
 * id.
 */
using Common.Core.Models.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;

namespace TalleLin.UI.Models.Modes
{
    public class AIAdjustmentsModel : BaseInstrumentModel
    {
        public override string EditId => string.Empty;
        
        public AIAdjustmentsModel(FilterType filterType, IFiltersAvailabilityProvider filtersAvailabilityProvider, 
            IEventAggregator eventAggregator, IDescriptionInfoProvider descriptionInfoProvider) : base(filterType,
            filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
        {
            
        }
    }
}
