/*
 * Abstract base whose attribute sends LayoutItem-typed JSON values through LayoutItemConverter.
 */
using TalleLin.Core.Effects.JsonConverters;
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;

[JsonConverter(typeof(LayoutItemConverter))]
public abstract class LayoutItem
{
}
