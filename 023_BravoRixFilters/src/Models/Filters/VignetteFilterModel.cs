/*
 * Vignette filter model that turns masking off and puts a place-centre button at the top of its
 * panel. It keeps the event aggregator and navigation manager given to its constructor only to
 * hand them to that button, together with the model itself.
 */
using Common.Brush.ViewModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Instruments.Settings;
using Common.Filters;
using Common.Filters.Interfaces;
using Common.Settings.Interfaces;
using CyraTo;
using Prism.Events;
using FenteNo.Filters;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.BaseEffects;
using System.Collections.Generic;
using FenteNo.Filters.ViewModels.Sliders;
using BravoRix.Filters.ViewModels.Buttons;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Filters;

namespace BravoRix.Filters.Models.Filters;

public class VignetteFilterModel : FilterModel
{
    private readonly IEventAggregator _eventAggregator;
    private readonly INavigationManager _navigationManager;

    public VignetteFilterModel(IFilterDTO filter, IEffectsFactory effectsFactory, IEditsManager editsManager,
        IMaskManager maskManager, IFiltersAvailabilityProvider filtersAvailabilityProvider, IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider, INavigationManager navigationManager)
        : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
        _navigationManager = navigationManager;
        _eventAggregator = eventAggregator;
    }

    /// <summary>
    /// Reports masking as unavailable on every read, overriding the base class value.
    /// </summary>
    public override bool IsMaskingEnabled => false;

    public override List<IFilterItem> GetFilterItems()
    {
        var items = base.GetFilterItems();

        // A new PlaceCenterViewModel is built on every call, and index 0 puts it ahead of every
        // base item.
        var button = new PlaceCenterViewModel(this, _eventAggregator, _navigationManager);
        items.Insert(0, button);
        return items;
    }
}
