/*
 * Base for converters that read values declared as T. ReadJson loads the whole JSON object, and
 * the subclass picks a concrete type for it. The subclass then calls DeserializeObject<TObject>,
 * which writes the object back to text and parses it with settings built from the given
 * sub-converters.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleLin.Core.Effects.JsonConverters.Base;

internal abstract class BaseJsonConverter<T> : JsonConverter
{
    protected BaseJsonConverter(params JsonConverter[] derivedClassConverters)
    {
        // The settings are built once per converter instance and reused for every nested parse.
        SpecifiedSubclassConversion = CreateSettings(derivedClassConverters);
    }

    protected JsonSerializerSettings SpecifiedSubclassConversion { get; }

    private static JsonSerializerSettings CreateSettings(JsonConverter[] derivedClassConverters)
    {
        return new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver<T>(derivedClassConverters),
            TypeNameHandling = TypeNameHandling.All
        };
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(T);
    }

    /// <summary>
    /// CanWrite is not overridden here, so serializing a T through this converter reaches this
    /// method and throws.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var jObject = JObject.Load(reader);
        return DeserializeObject(jObject);
    }

    protected abstract T DeserializeObject(JObject jObject);

    protected TObject DeserializeObject<TObject>(JObject jObject)
    {
        return JsonConvert.DeserializeObject<TObject>(jObject.ToString(), SpecifiedSubclassConversion);
    }
}
