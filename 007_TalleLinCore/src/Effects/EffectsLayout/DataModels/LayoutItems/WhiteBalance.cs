using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems
{
    /// <summary>
    /// Кнопка пипетки для выбора баланса белого
    /// </summary>
    public class WhiteBalance : LayoutItem
    {
        /// <summary>
        /// Название эффекта
        /// </summary>
        [JsonProperty("effect")]
        public string Name { get; set; }

        /// <summary>
        /// Название эффекта для RAW
        /// </summary>
        [JsonProperty("effectRAW")]
        public string NameRaw { get; set; }

        /// <summary>
        /// Название параметра
        /// </summary>
        [JsonProperty("parameter")]
        public string ParameterName { get; set; }
    }
}
