/*
 * Turns the tool description JSON text supplied by the provider into a dictionary of description
 * entries keyed by filter type. Each call parses the text again without caching;
 * DescriptionInfoProvider keeps the first result.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Newtonsoft.Json;
using TalleLin.Core.Effects.EffectsDescription.DataModels;

namespace TalleLin.Core.Effects.EffectsDescription
{
    /// <summary>
    /// Десериализатор файла с подсказками по инструментам редактирования
    /// </summary>
    public class ToolDescriptionDeserializer : IToolDescriptionDeserializer
    {
        private readonly IToolDescriptionProvider _provider;

        public ToolDescriptionDeserializer(IToolDescriptionProvider provider)
        {
            _provider = provider;
        }

        /// <inheritdoc/>
        public Dictionary<FilterType, DescriptionInfo> GetDescriptionsInfoJson()
        {
            // Reads type name metadata from the JSON when it is present.
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto
            };
            // Keys are parsed as FilterType values.
            var result =
                JsonConvert.DeserializeObject<Dictionary<FilterType, DescriptionInfo>>(_provider.GetDescriptionJson(),
                    jsonSerializerSettings);
            return result;
        }
    }
}
