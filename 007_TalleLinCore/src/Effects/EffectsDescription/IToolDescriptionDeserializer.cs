using System.Collections.Generic;
using Common.Infrastructure.Enums;
using TalleLin.Core.Effects.EffectsDescription.DataModels;

namespace TalleLin.Core.Effects.EffectsDescription
{
    /// <summary>
    /// Десериализатор файла с подсказками по инструментам редактирования
    /// </summary>
    public interface IToolDescriptionDeserializer
    {
        /// <summary>
        /// Получает содержимое файла ToolsDescription.json
        /// </summary>
        /// <returns>Содержимое файла ToolsDescription.json</returns>
        Dictionary<FilterType, DescriptionInfo> GetDescriptionsInfoJson();
    }
}
