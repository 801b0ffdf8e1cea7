/*
 * Defines the slim-people filter as a FilterModel that forwards all its services to the base class
 * unchanged. It also turns masking off for itself.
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

public class SlimPeopleFilterModel : FilterModel
{
    public SlimPeopleFilterModel(IFilterDTO filter, IEffectsFactory effectsFactory, IEditsManager editsManager,
        IMaskManager maskManager, IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider) :
       base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
    }

    /// <summary>
    /// Reports masking as unavailable on every read, overriding the base class value.
    /// </summary>
    public override bool IsMaskingEnabled => false;
}
