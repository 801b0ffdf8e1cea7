/*
 * Contract that returns the effects layout as JSON text, unlike IEffectsLayoutDeserializer, which
 * returns it parsed.
 */
using TalleLin.Core.Effects.EffectsLayout.DataModels;

namespace TalleLin.Core.Effects.EffectsLayout;

public interface IEffectsLayoutProvider
{
    string GetEffectsLayoutJson();
}
