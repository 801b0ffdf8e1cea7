/*
 * Reads IItemInfo JSON as FilterInfo and attaches the injected IFiltersFactory to each top-level
 * item. Nested IItemInfo values are read through ConcreteClassConverter as plain FilterInfo,
 * without the factory.
 */
using Common.Infrastructure.Logics.Loggers;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;
using TalleLin.Core.Effects.EffectsGroups.DataModels;
using TalleLin.Core.Effects.JsonConverters.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unity;

namespace TalleLin.Core.Effects.JsonConverters;

internal class ItemInfoConverter : BaseJsonConverter<IItemInfo>
{
    private readonly IFiltersFactory _filtersFactory;

    [InjectionConstructor]
    public ItemInfoConverter(IFiltersFactory filtersFactory) : base(new ConcreteClassConverter<FilterInfo, IItemInfo>())
    {
        _filtersFactory = filtersFactory;
    }

    protected override IItemInfo DeserializeObject(JObject jObject)
    {
        return GetFilterInfo(jObject);
    }

    /// <summary>
    /// Virtual step that lets subclasses check or drop the deserialized FilterInfo. The factory is
    /// already assigned when the subclass receives it.
    /// </summary>
    private protected virtual FilterInfo GetFilterInfo(JObject jObject)
    {
        var filterInfo = DeserializeObject<FilterInfo>(jObject);
        filterInfo.FiltersFactory = _filtersFactory;
        return filterInfo;
    }
}
