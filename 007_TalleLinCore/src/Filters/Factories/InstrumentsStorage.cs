/*
 * Keeps instruments in insertion order and finds one by filter type. A null instrument is refused
 * with false, and duplicates are kept.
 */
namespace TalleLin.Core.Filters.Factories;

using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;


internal class InstrumentsStorage : IInstrumentsStorage
{
    private readonly List<IInstrument> _instruments = new();

  #region IInstrumentsStorage

    public bool TryAdd(IInstrument instrument)
    {
        var result = false;

        if (instrument != null)
        {
            _instruments.Add(instrument);
            result = true;
        }

        return result;
    }

    /// <summary>
    /// If several instruments share a filter type, the first one added wins. Returns null when none
    /// match.
    /// </summary>
    public IInstrument? Get(FilterType filterType)
    {
        return _instruments.FirstOrDefault(x => x.FilterType == filterType);
    }

  #endregion
}
