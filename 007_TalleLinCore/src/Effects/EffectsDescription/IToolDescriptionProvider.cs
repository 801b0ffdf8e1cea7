/*
 * Contract for a source that returns the tool description as one JSON string.
 */
using TalleLin.Core.Effects.EffectsLayout.DataModels;

namespace TalleLin.Core.Effects.EffectsDescription;

public interface IToolDescriptionProvider
{
    string GetDescriptionJson();
}
