/*
 * Looks up the instrument registered for a filter type in the instruments storage and asks it to
 * expand, or to expand or scroll. Each method returns whether an instrument was found.
 */
using System.Threading.Tasks;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using TalleLin.Core.Filters.Factories;

namespace TalleLin.Core.Filters
{
    internal class InstrumentExpander : IInstrumentExpander
    {
        private readonly IInstrumentsStorage _instrumentsStorage;

        public InstrumentExpander(IInstrumentsStorage instrumentsStorage)
        {
            _instrumentsStorage = instrumentsStorage;
        }

        public async Task<bool> TryExpandAsync(FilterType filterType)
        {
            // A null lookup means no instrument is registered for this filter type, so false is
            // returned and nothing is expanded.
            IInstrument instrument = _instrumentsStorage.Get(filterType);
            if (instrument is not null)
            {
                await instrument.ExpandAsync().FreeContext();
                return true;
            }
            return false;
        }

        public async Task<bool> TryExpandOrScrollAsync(FilterType filterType)
        {
            // Same lookup as TryExpandAsync; only the action awaited on the found instrument
            // differs.
            IInstrument instrument = _instrumentsStorage.Get(filterType);
            if (instrument is not null)
            {
                await instrument.ExpandOrScrollAsync().FreeContext();
                return true;
            }
            return false;
        }
    }
}
