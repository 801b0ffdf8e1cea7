/*
 * Builds the edit panel button list from a JSON layout embedded in this assembly, parsing it once
 * and returning the same list instance on later calls.
 */
using Common.Infrastructure.Extensions;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;
using TalleLin.Core.Effects.EffectsGroups.DataModels;

namespace TalleLin.Core.Effects.EffectsGroups
{
    /// <summary>
    /// Десериализатор файла с описанием вкладок с фильтрами
    /// </summary>
    internal class PortraitLayoutDeserializer : IEditPanelLayoutDeserializer
    {
        private const string JsonFileName = "EditsWin.json";
        private List<IButtonInfo> _buttonInfos;

        public PortraitLayoutDeserializer()
        {
        }

        /// <inheritdoc />
        public List<IButtonInfo> GetButtonsInfo()
        {
            if (_buttonInfos == null)
            {
                // Parsed into concrete ButtonInfo objects, so an absent PeopleEditsGroupIndex
                // becomes -1.
                var buttons = JsonConvert.DeserializeObject<List<ButtonInfo>>(GetJson());
                _buttonInfos = buttons.Cast<IButtonInfo>().ToList();
            }

            return _buttonInfos;
        }

        private string GetJson()
        {
            // The executing assembly is the one holding this code, not the entry application.
            return Assembly.GetExecutingAssembly().ReadFileFromAssembly(JsonFileName);
        }
    }
}
