using Common.Localizer.Helpers;
using Common.Infrastructure.Interfaces.Filters;
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsDescription.DataModels
{
    /// <summary>
    /// Представляет данные для отображения подсказки про инструмент
    /// </summary>
    public class DescriptionInfo : IDescriptionInfo
    {
        /// <inheritdoc/>
        [JsonProperty("Hint")]
        public string Hint { get; set; }

        /// <inheritdoc/>
        [JsonProperty("Link")]
        public string Link { get; set; }
    }
}
