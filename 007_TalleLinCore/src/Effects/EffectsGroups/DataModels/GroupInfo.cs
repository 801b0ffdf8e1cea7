using Newtonsoft.Json;
using FenteNo.Filters.DataModels.PanelItems;

namespace TalleLin.Core.Effects.EffectsGroups.DataModels
{
    /// <summary>
    /// Данные для создания группы эффектов
    /// </summary>
    public class GroupInfo : IGroupInfo
    {
        /// <param name="identifier">Идентификатор</param>
        /// <param name="type">Тип группы</param>
        /// <param name="hint">Подсказка</param>
        /// <param name="startGradientColor">Начальный цвет градиента</param>
        /// <param name="endGradientColor">Конечный цвет градиента</param>
        [JsonConstructor]
        public GroupInfo(string identifier, string type, string hint, string startGradientColor, string endGradientColor)
        {
            // Properties are read-only; JSON fills them only through this constructor, matched by
            // parameter name.
            Identifier = identifier;
            Type = type;
            Hint = hint;
            StartGradientColor = startGradientColor;
            EndGradientColor = endGradientColor;
        }

        /// <inheritdoc />
        [JsonProperty]
        public string Identifier { get; }

        /// <inheritdoc />
        [JsonProperty]
        public string Type { get; }

        /// <inheritdoc />
        [JsonProperty]
        public string Hint { get; }

        /// <inheritdoc />
        [JsonProperty]
        public string StartGradientColor { get; }

        /// <inheritdoc />
        [JsonProperty]
        public string EndGradientColor { get; }
    }
}
