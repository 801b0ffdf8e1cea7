/*
 * Gets the layout JSON text from IEffectsLayoutProvider and parses it into EffectsLayoutInfo on
 * every call. It keeps no cache, so callers such as L5FiltersFactory hold the result themselves.
 */
using Newtonsoft.Json;
using TalleLin.Core.Effects.EffectsLayout.DataModels;

namespace TalleLin.Core.Effects.EffectsLayout;

internal class EffectsLayoutDeserializer : IEffectsLayoutDeserializer
{
    private readonly IEffectsLayoutProvider _effectsLayoutProvider;

    public EffectsLayoutDeserializer(IEffectsLayoutProvider effectsLayoutProvider)
    {
        _effectsLayoutProvider = effectsLayoutProvider;
    }

    public EffectsLayoutInfo GetEffectsLayout()
    {
        var json = _effectsLayoutProvider.GetEffectsLayoutJson();
        return JsonConvert.DeserializeObject<EffectsLayoutInfo>(json);
    }
}
