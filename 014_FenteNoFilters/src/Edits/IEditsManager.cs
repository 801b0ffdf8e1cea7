using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Common.Core.Interfaces.Filters;
using Common.ImageProcessing.Base.Parameters;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.MVVM.Commands;
using FenteNo.Filters.DataModels;
using Common.Infrastructure.ImageProcessing.Layers.Edits;

namespace FenteNo.Filters.Edits
{
    public interface IEditsManager
    {
        bool IsFilterRaw { get; }
        bool IsLayerRaw { get; }
        string EditId { get; }
        bool IsEditLocked { get; }

        /// <summary>
        /// Raised by RaisePresetAdded.
        /// </summary>
        event Action PresetAdded;

        /// <summary>
        /// На время работы фильтра раз
        /// исключается влияние других параметров
        /// </summary>
        /// <param name="filterType">Запрашиваемый фильтр</param>
        /// <returns>Удалось ли переключиться в режим raw</returns>
        bool TrySetRawEdit(FilterType filterType);

        /// <summary>
        /// Получение параметров фильтра.
        /// В случае, если редактирование происходит на raw слое,
        /// все параметры возвращаются установленные по умолчанию.
        /// </summary>
        /// <returns>Параметры эффекта фильтра + слоя</returns>
        Dictionary<string, List<IParameter>> GetParameters();

        /// <summary>
        /// Создает DTO для измененного эффекта фильтра
        /// </summary>
        /// <param name="filterType">Тип фильтра-изменителя эффекта</param>
        /// <returns>DTO для фильтра</returns>
        IFilterDTO GetDtoFromEdit(FilterType filterType);

        /// <summary>
        /// Создает DTO для измененного эффекта фильтра
        /// </summary>
        /// <param name="filterType">Тип фильтра-изменителя эффекта</param>
        /// <returns>DTO для фильтра</returns>
        IFilterDTO GetDtoFromEdit(FilterType filterType, ILayerModel layerModel);

        void SetEffectParameter(string effectName, string paramName, float value, HistoryEffectParameter historyParameter);

        /// <summary>
        /// Each tuple is effect name, parameter name and value, stored as one history step.
        /// </summary>
        void SetEffectParameters(List<Tuple<string, string, float>> parameters, HistoryEffectParameters historyParameter);

        void SetEffectOptionalDataParameter(string effectName, string paramName, float defaultValue, object optionalData, HistoryEffectOptionalParameter historyParameter);

        void ResetEdit(Action<string> updateFilter, string editName);

        void ResurrectAndApplyEdit(string editId);

        void EnableEdit();

        void DisableEdit();

        bool GetIsEditHasMask();

        bool GetIsEditHasDefaultParameters();

        void Erase();
        
        void EraseWires();
        
        void EraseDust();

        void RestoreMasked();

        /// <summary>
        /// Dumping of current elements state
        /// </summary>
        void DumpState();

        void DisableHighResolution();

        void EnableHighResolution();

        void RaisePresetAdded();

        void StartDumpStates();
        
        void StopDumpStates();

        void SetEditModel(IEditModel editModel, ILayerModel layerModel);

        bool IsCurrentLayerInAllPeopleGroup();
    }
}
