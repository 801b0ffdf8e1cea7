/*
 * Sun rays filter model. It announces moves of the rays' centre point and puts a paint button at
 * the top of its panel. SetDTO compares the DTO's X and Y effects with the cached centre and
 * publishes SunRaysCenterPointChanged through the event aggregator only when one of them differs.
 * GetFilterItems builds a new PaintSunRaysViewModel each time and keeps it, so OnDeleted can
 * uncheck the latest button.
 */
using Common.Brush.ViewModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.ImageView;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.Instruments.Settings;
using Common.Filters;
using Common.Filters.Events;
using Common.Filters.Events.FiltersEvents;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Settings.Interfaces;
using CyraTo;
using Prism.Events;
using FenteNo.Filters;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.BaseEffects;
using System.Collections.Generic;
using FenteNo.Filters.ViewModels.Sliders;
using BravoRix.Filters.ViewModels.Buttons;
using Common.Core.Models.History;

namespace BravoRix.Filters.Models.Filters;

public class SunRaysFilterModel : FilterModel
{
    private readonly IImageOperationManager _imageOperationManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IInstrumentCollapser _collapser;

    private PaintSunRaysViewModel _button; 
    /// <summary>
    /// Cached centre, starting at 0 and 0. A first DTO with X=0 and Y=0 publishes nothing, while
    /// X=0.4 and Y=0.6 publishes once and is then cached.
    /// </summary>
    private double _x;
    private double _y;

    public SunRaysFilterModel(IFilterDTO filter, IEffectsFactory effectsFactory, IEditsManager editsManager,
        IMaskManager maskManager, IFiltersAvailabilityProvider filtersAvailabilityProvider, IEventAggregator eventAggregator,
        IImageOperationManager imageOperationManager, IDescriptionInfoProvider descriptionInfoProvider,
        IInstrumentCollapser collapser)
        : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
        _imageOperationManager = imageOperationManager;
        _eventAggregator = eventAggregator;
        _collapser = collapser;
    }

    protected override void SetDTO(IFilterDTO filter)
    {
        base.SetDTO(filter);

        var x = filter.GetEffect("X").Value;
        var y = filter.GetEffect("Y").Value;

        // Publishing only on a change means reapplying a DTO with the same centre raises no event.
        // The cache is updated after publishing.
        if (_x != x || _y != y)
        {
            var arg = new FilterChangedParameters(this);
            _eventAggregator.GetEvent<SunRaysCenterPointChanged>().Publish(arg);

            _x = x;
            _y = y;
        }
    }

    public override List<IFilterItem> GetFilterItems()
    {
        var items = base.GetFilterItems();
       
        // A new button is made on every call and replaces the stored one, so OnDeleted acts on the
        // most recently built button.
        _button = new PaintSunRaysViewModel(this, _eventAggregator, _collapser);
        // The button goes first and a tiny margin second, which moves every base item down two
        // places.
        items.Insert(0, _button);
        items.Insert(1, new MarginItemViewModel(MarginItemsEnum.TinyMargin));
        return items;
    }

    public override void OnDeleted()
    {
        base.OnDeleted();
        // The null-conditional covers deletion before GetFilterItems has ever run. This unchecking
        // variant skips history.
        _button?.UncheckWithoutHistory();
    }

}
