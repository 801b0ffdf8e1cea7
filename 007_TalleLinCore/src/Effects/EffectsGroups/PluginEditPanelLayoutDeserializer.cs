/*
 * Loads the same embedded layout as the portrait deserializer, with no changes.
 */
using Unity;

namespace TalleLin.Core.Effects.EffectsGroups
{
    internal class PluginEditPanelLayoutDeserializer : PortraitLayoutDeserializer
    {
        [InjectionConstructor]
        public PluginEditPanelLayoutDeserializer() : base()
        {
        }
    }
}
