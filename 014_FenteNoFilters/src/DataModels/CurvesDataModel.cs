/*
 * Optional-data model whose payload is a list of floats; it passes the filter, effect and local
 * history manager unchanged to the base constructor.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using FenteNo.Filters.Models.Effects;

namespace FenteNo.Filters.DataModels
{
    public class CurvesDataModel : OptionalDataModel<List<float>>
    {
        public CurvesDataModel(IFilterModel filter, IEffectDTO effect, ILocalHistoriesManager localHistoriesManager) 
            : base(filter, effect, localHistoriesManager) { }
    }
}
