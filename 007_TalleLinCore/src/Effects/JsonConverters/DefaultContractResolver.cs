/*
 * Contract resolver used by BaseJsonConverter settings to choose converters from a fixed list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleLin.Core.Effects.JsonConverters;

internal class DefaultContractResolver<T> : Newtonsoft.Json.Serialization.DefaultContractResolver
{
    private readonly JsonConverter[] _subConverters;

    public DefaultContractResolver(params JsonConverter[] subConverters)
    {
        _subConverters = subConverters;
    }

    protected override JsonConverter ResolveContractConverter(Type objectType)
    {
        // For a concrete subtype of T, only a matching sub-converter is used and base resolution
        // is skipped, so a converter declared on the type is not applied. For example, reading
        // FilterInfo with a sub-converter that matches only IItemInfo gets no converter at all.
        if (typeof(T).IsAssignableFrom(objectType) && !objectType.IsAbstract)
        {
            return GetSubConverter(objectType);
        }
        else
        {
            return GetSubConverter(objectType) ?? base.ResolveContractConverter(objectType);
        }
    }

    private JsonConverter GetSubConverter(Type objectType)
    {
        return _subConverters?.FirstOrDefault(x => x.CanConvert(objectType));
    }
}
