/*
 * ItemInfoConverter variant that returns null instead of a FilterInfo whose Identifier is in a
 * fixed ignore list of one filter type. All other items pass through unchanged.
 */
using Common.Infrastructure.Enums;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;
using TalleLin.Core.Effects.EffectsGroups.DataModels;
using Newtonsoft.Json.Linq;
using Unity;

namespace TalleLin.Core.Effects.JsonConverters;

internal class PluginItemInfoConverter : ItemInfoConverter
{
    private readonly HashSet<FilterType> _ignoreList = new()
    {
        FilterType.NoiseReductionNeatImage
    };

    [InjectionConstructor]
    public PluginItemInfoConverter(IFiltersFactory filtersFactory) : base(filtersFactory) { }

    private protected override FilterInfo GetFilterInfo(JObject jObject)
    {
        var filterInfo = base.GetFilterInfo(jObject);

        // The check runs after the full deserialize and factory assignment, so ignored entries are
        // still parsed before being dropped.
        if (_ignoreList.Contains(filterInfo.Identifier))
        {
            return null;
        }

        return filterInfo;
    }
}
