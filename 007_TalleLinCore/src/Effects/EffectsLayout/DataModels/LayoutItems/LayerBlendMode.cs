/*
 * Layout item with no data of its own, only its type.
 */
namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;

public class LayerBlendMode : LayoutItem
{
}
