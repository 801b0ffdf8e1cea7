/*
 * Limits a body skin filter to layers in the all-people group, on top of the base enabling rules.
 * It also adds an info text with its margin near the end of the filter's items.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels;
using System.Collections.Generic;

namespace BravoRix.Filters.Models.Filters;

public class BodySkinFilterModel : FilterModel
{
    const string InfoText = "This effect is only available for All people";

    public BodySkinFilterModel(IFilterDTO filter, IEffectsFactory effectsFactory, IEditsManager editsManager, IMaskManager maskManager, IFiltersAvailabilityProvider filtersAvailabilityProvider, IEventAggregator eventAggregator, IDescriptionInfoProvider descriptionInfoProvider)
        : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
    }

    protected override bool GetFilterEnabled()
    {
        return IsCurrentLayerInAllPeopleGroup() && base.GetFilterEnabled();
    }

    public override List<IFilterItem> GetFilterItems()
    {
        List<IFilterItem> filterItems = base.GetFilterItems();

        // Both items are inserted at the same index, so the margin lands before the info text and
        // both lands before the last item. Example: 5 items give index 4, while 0 or 1 items give
        // index 0.
        int index = (filterItems.Count - 1) > 0 ? (filterItems.Count - 1) : 0;

        filterItems.Insert(index, new FilterInfoViewModel(InfoText));
        filterItems.Insert(index, new MarginItemViewModel(MarginItemsEnum.FilterInfoMargin));

        return filterItems;
    }
}
