using Newtonsoft.Json;
using System.Collections.Generic;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems
{
    /// <summary>
    /// Группа вкладок с эффектами
    /// </summary>
    public class TabGroup : LayoutItem
    {
        /// <summary>
        /// Заголовок
        /// </summary>
		[JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Название файла с иконкой
        /// </summary>
		[JsonProperty("iconName")]
        public string IconName { get; set; }

        /// <summary>
        /// Цвет
        /// </summary>
		[JsonProperty("color")]
        public string Color { get; set; }

        /// <summary>
        /// Выбрана по умолчанию
        /// </summary>
        [JsonProperty("selectedByDefault")]
        public bool SelectedByDefault { get; set; }

        /// <summary>
        /// Список дочерних элементов
        /// </summary>
        [JsonProperty("children")]
        public List<LayoutItem> Children { get; set; }
    }
}
