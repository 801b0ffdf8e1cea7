/*
 * Contract that returns the effects layout already parsed into an EffectsLayoutInfo object.
 */
using TalleLin.Core.Effects.EffectsLayout.DataModels;

namespace TalleLin.Core.Effects.EffectsLayout;

public interface IEffectsLayoutDeserializer
{
    EffectsLayoutInfo GetEffectsLayout();
}
