using System;
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.DataModels.History;

namespace Common.Filters.Interfaces
{
    public interface IFilterModel
    {
        IFilterDTO GetDTO();
        List<Tuple<string, string, float>> GetEffectsList(Dictionary<IEffectDTO, double> oldEffectsValues);
        List<Tuple<string, string, float>> GetAndUpdateEffectsList(Dictionary<IEffectDTO, double> effectsValues);
        void SetEffectParameters(List<Tuple<string, string, float>> effects, HistoryEffectParameters historyParameter = null);
    }
}
