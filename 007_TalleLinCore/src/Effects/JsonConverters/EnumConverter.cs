/*
 * Read-only converter for enum T. It takes the current token's value as text and passes it to
 * ParseByDescription, turning a null token value into an empty string first. Writing never happens
 * because CanWrite is false.
 */
using Common.Infrastructure.Common.Extensions;
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.JsonConverters;

public class EnumConverter<T> : JsonConverter
    where T : Enum
{
    public override bool CanWrite => false;

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(T);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        return ParseEnumValue(reader);
    }

    private static T ParseEnumValue(JsonReader reader)
    {
        var readerValue = reader.Value?.ToString() ?? string.Empty;
        return readerValue.ParseByDescription<T>();
    }
}
