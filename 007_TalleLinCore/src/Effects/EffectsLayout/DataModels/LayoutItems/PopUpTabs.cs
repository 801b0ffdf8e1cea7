using Newtonsoft.Json;
using System.Collections.Generic;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems
{
    /// <summary>
    /// Вкладка с всплывающей панелью
    /// </summary>
    public class PopUpTabs : LayoutItem
    {
        /// <summary>
        /// Список групп
        /// </summary>
        [JsonProperty("groups")]
        public List<TabGroup> TabGroups { get; set; }
    }
}
