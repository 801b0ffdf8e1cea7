/*
 * Declares the model of one filter as an instrument that must be disposed. It gives its
 * description as a DTO and reads and writes its effects' values, either as lists of tuples of two
 * strings and a float or one effect at a time. The single-effect setters come in pairs: a preview
 * with no history argument, and a set that takes one.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Filters.Interfaces
{
    public interface IFilterModel : IInstrumentModel, IDisposable
    {
        string EditId { get; }
        string NameOriginal { get; }
        IFilterDTO GetDTO();
        List<Tuple<string, string, float>> GetEffectsList(Dictionary<IEffectDTO, double> oldEffectsValues);
        List<Tuple<string, string, float>> GetAndUpdateEffectsList(Dictionary<IEffectDTO, double> effectsValues);
        void SetEffectParameters(List<Tuple<string, string, float>> effects, HistoryEffectParameters historyParameter = null);
        /// <summary>
        /// Unless told otherwise, a preview asks for low-resolution overlay pixels.
        /// </summary>
        void PreviewSetEffectParameter(IEffectDTO effect, double value, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.LowResol);
        void SetEffectParameter(IEffectDTO effect, double newValue, bool enableHighResolution, HistoryEffectParameter historyParameter);
        void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData);
        void SetOptionalData(IEffectDTO effect, object newValue, HistoryEffectOptionalParameter historyParameter);
        void UpdateEffect(IEffectDTO effect);
        void RaiseFilterUpdated();
        void Reset();
    }
}
