using Common.Infrastructure.Enums;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Tabs;
using FenteNo.Filters.Tabs.Buttons;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsGroups.DataModels
{
    /// <summary>
    /// Данные для создания кнопок эффектов
    /// </summary>
    public class ButtonInfo : IButtonInfo
    {
        /// <inheritdoc />
        public ButtonType Identifier { get; set; }

        /// <inheritdoc />
        public string Hint { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public bool MaskingAvailable { get; set; }

        /// <inheritdoc />
        public bool IsToolsTab { get; set; }

        /// <summary>
        /// Список кнопок
        /// </summary>
        public List<EditInfo> Items { get; set; }

        /// <summary>
        /// PeopleEditsGroup index in group list
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(-1)]
        public int PeopleEditsGroupIndex { get; set; }

        /// <summary>
        /// Создает кнопку
        /// </summary>
        /// <param name="tabsFactory">Фабрика элементов панели редактирования</param>
        public ITabButton<IEditTabViewModel> Create(IFiltersTabsFactory tabsFactory)
        {
            // Returns null when no factory is given.
            return tabsFactory?.CreateEditsButton(this);
        }
    }
}
