/*
 * Names a smart filter node: the Retouch type gets a fixed translated label, and any other type
 * gets its translated DBName, or an empty string when that is null.
 */
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Models.Nodes;
using Common.Localizer.Helpers;

namespace TalleLin.UI.Converters
{
    public class SmartFilterNameConverter : ISmartFilterNameConverter
    {
        public string GetName(SmartFilterNodeModel smartFilterModel) =>
                smartFilterModel.SmartFilterType == DefaultSmartFiltersEnum.Retouch ?

                      "Single Image Edits".Translate() : (smartFilterModel.DBName?.Translate() ?? string.Empty);
    }
}
