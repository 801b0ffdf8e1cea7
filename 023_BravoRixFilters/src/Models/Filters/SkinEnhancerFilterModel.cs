/*
 * Sets up the skin enhancer as a conditionally enabled filter model. The image composer storage
 * and dispatcher go to ConditionalEnabledFilterModel along with the usual filter services, and the
 * class keeps its own reference to the storage. Its enabling condition is always met.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;

namespace BravoRix.Filters.Models.Filters;

public class SkinEnhancerFilterModel : ConditionalEnabledFilterModel
{
    private readonly IImageComposerStorage _composerStorage;

    public SkinEnhancerFilterModel(IFilterDTO filter, IEffectsFactory effectsFactory, IDispatcher dispatcher,
        IEditsManager editsManager, IMaskManager maskManager, IImageComposerStorage composerStorage,
        IFiltersAvailabilityProvider filtersAvailabilityProvider, IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider)
        : base(filter, effectsFactory, composerStorage, dispatcher, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
        _composerStorage = composerStorage;
    }

    protected override bool GetEnabledCondition()
    {
        // Returns true on every call, so this class adds no enabling condition of its own.
        return true;
    }
}
