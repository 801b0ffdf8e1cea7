using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;
using System.Collections.Generic;
using Common.Localizer.Helpers;

namespace TalleLin.Core.Effects.EffectsDescription.DataModels
{
    /// <summary>
    /// Слой доступа к информации об описании инструментов на вкладке редактора DescriptionInfo
    /// Загрузка файла ToolsDescription.json с диска 
    /// </summary>
    public class DescriptionInfoProvider : IDescriptionInfoProvider
    {
        private readonly IToolDescriptionDeserializer _toolDescriptionDeserializer;
        private Dictionary<FilterType, DescriptionInfo> _descriptions;
        private readonly Dictionary<FilterType, string> _hintKeys = new Dictionary<FilterType, string>();

        public DescriptionInfoProvider(IToolDescriptionDeserializer toolDescriptionDeserializer)
        {
            _toolDescriptionDeserializer = toolDescriptionDeserializer;
        }

        /// <inheritdoc />
        public IDescriptionInfo GetDescriptionInfo(FilterType filterType)
        {
            // Loads the descriptions once and caches them for the provider's lifetime.
            if (_descriptions == null)
            {
                _descriptions = _toolDescriptionDeserializer.GetDescriptionsInfoJson();
            }

            if (_descriptions.TryGetValue(filterType, out DescriptionInfo data))
            {
                // Translates the cached object in place from the original hint key kept on first lookup.
                if (!_hintKeys.TryGetValue(filterType, out string hintKey))
                {
                    hintKey = data.Hint;
                    _hintKeys[filterType] = hintKey;
                }
                data.Hint = hintKey.Translate();
                return data;
            }

            // Null for filters with no description.
            return null;
        }
    }
}
