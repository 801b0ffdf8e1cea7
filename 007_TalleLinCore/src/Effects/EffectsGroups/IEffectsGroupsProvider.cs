/*
 * Contract for a source that returns the effects groups as one JSON string.
 */
using TalleLin.Core.Effects.EffectsLayout.DataModels;

namespace TalleLin.Core.Effects.EffectsGroups;

public interface IEffectsGroupsProvider
{
    string GetEffectsGroupsJson();
}
