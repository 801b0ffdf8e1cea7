using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems
{
    /// <summary>
    /// Выпадающий список с пресетами
    /// </summary>
    public class PresetsComboBox : LayoutItem
    {
        /// <summary>
        /// Название эффекта
        /// </summary>
        [JsonProperty("effect")]
        public string Name { get; set; }

        /// <summary>
        /// Название параметра
        /// </summary>
        [JsonProperty("parameter")]
        public string ParameterName { get; set; }
    }
}
