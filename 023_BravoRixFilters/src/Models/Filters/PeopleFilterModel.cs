/*
 * Defines the people filter as a plain FilterModel: the constructor hands the filter data, effects
 * factory, edit and mask managers, availability provider, event aggregator and description
 * provider to the base class unchanged, and the class adds no behaviour of its own.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;

namespace BravoRix.Filters.Models.Filters;

public class PeopleFilterModel : FilterModel
{
    public PeopleFilterModel(IFilterDTO filter, IEffectsFactory effectsFactory, IEditsManager editsManager,
        IMaskManager maskManager, 
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider) : 
        base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
    }
}
