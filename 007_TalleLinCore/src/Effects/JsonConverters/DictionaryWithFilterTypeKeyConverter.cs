/*
 * Reads a JSON object with string keys into a dictionary keyed by FilterType. The object is first
 * filled into a string-keyed dictionary with the same value type, then each key goes through
 * ToFilterType. Keys that map to FilterType.Base are logged and dropped, so the result can hold
 * fewer entries than the JSON.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Core.Storages;
using Newtonsoft.Json;
using System.Collections;

namespace TalleLin.Core.Effects.JsonConverters;

public class DictionaryWithFilterTypeKeyConverter : JsonConverter
{
    public override bool CanWrite => false;

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        // The value type comes from the second generic argument, so objectType must be a
        // two-argument generic dictionary type such as Dictionary<FilterType,
        // List<LayoutItemsGroup>>.
        var valuesType = objectType.GetGenericArguments()[1];

        var intermediateDictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(string), valuesType));
        serializer.Populate(reader, intermediateDictionary);

        var resultDictionary = (IDictionary)Activator.CreateInstance(objectType);
        foreach (DictionaryEntry entry in intermediateDictionary)
        {
            var name = entry.Key.ToString();
            var filterType = name.ToFilterType();
            if (filterType != FilterType.Base)
            {
                // If two JSON names map to the same FilterType, Add throws.
                resultDictionary.Add(filterType, entry.Value);
            }
            else
            {
                Log.Error($"Filter \"{name}\" was not found in {nameof(FilterType)}.cs");
            }
        }

        return resultDictionary;
    }

    public override bool CanConvert(Type objectType)
    {
        return true;
    }
}
