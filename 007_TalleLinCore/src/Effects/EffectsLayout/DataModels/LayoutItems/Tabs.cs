using Newtonsoft.Json;
using System.Collections.Generic;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems
{
    /// <summary>
    /// Вкладка с эффектами
    /// </summary>
    public class Tabs : LayoutItem
    {
        /// <summary>
        /// Группы эффектов
        /// </summary>
		[JsonProperty("groups")]
        public List<TabGroup> TabGroups { get; set; }
    }
}
