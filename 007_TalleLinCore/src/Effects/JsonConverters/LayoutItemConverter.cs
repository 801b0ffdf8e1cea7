/*
 * Turns each JSON object for a LayoutItem into the concrete subclass named by its "type" field. A
 * bad or missing type is logged and yields a null item instead of an exception.
 */
using Common.Infrastructure.Logics.Loggers;
using TalleLin.Core.Effects.EffectsLayout.DataModels;
using TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;
using TalleLin.Core.Effects.JsonConverters.Base;
using Newtonsoft.Json.Linq;

namespace TalleLin.Core.Effects.JsonConverters;

internal class LayoutItemConverter : BaseJsonConverter<LayoutItem>
{
    private const string TypePropertyName = "type";

    protected override LayoutItem DeserializeObject(JObject jObject)
    {
        // If "type" is missing, the indexer returns null and ToObject throws. The catch logs this
        // and leaves Error, which no arm matches, so the default arm logs again and returns null.
        var layoutItemType = LayoutItemType.Error;
        try
        {
            layoutItemType = jObject[TypePropertyName].ToObject<LayoutItemType>();
        }
        catch (Exception ex)
        {
            Log.Error(ex);
        }

        // Concrete types are read with no sub-converters, so their own LayoutItem-typed children
        // come back through LayoutItemConverter and are dispatched by type again.
        var layoutItem = layoutItemType switch
        {
            LayoutItemType.Parameter => DeserializeObject<Effect>(jObject),
            LayoutItemType.Separator => DeserializeObject<Separator>(jObject),
            LayoutItemType.Label => DeserializeObject<Label>(jObject),
            LayoutItemType.Tabs => DeserializeObject<Tabs>(jObject),
            LayoutItemType.WhiteBalance => DeserializeObject<WhiteBalance>(jObject),
            LayoutItemType.PresetsComboBox => DeserializeObject<PresetsComboBox>(jObject),
            LayoutItemType.CameraProfile => DeserializeObject<CameraProfile>(jObject),
            LayoutItemType.Curves => DeserializeObject<Curves>(jObject),
            LayoutItemType.PopUpTabs => DeserializeObject<PopUpTabs>(jObject),
            LayoutItemType.LightTabs => DeserializeObject<LightTabs>(jObject),
            LayoutItemType.LayerBlendMode => DeserializeObject<LayerBlendMode>(jObject),
            LayoutItemType.ItemsEnablingSwitch => DeserializeObject<ItemsEnablingSwitch>(jObject),
            _ => GetDefaultElement(layoutItemType)
        };

        return layoutItem;
    }

    private static LayoutItem GetDefaultElement(LayoutItemType layoutItemType)
    {
        Log.Error($"{nameof(LayoutItemConverter)}, {layoutItemType}");
        return default;
    }
}
