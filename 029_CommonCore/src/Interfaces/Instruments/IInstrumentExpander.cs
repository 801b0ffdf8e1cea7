using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Instruments
{
    /// <summary>
    /// Opens the tool panel of a filter; false when no tool is there for it.
    /// </summary>
    public interface IInstrumentExpander
    {
        Task<bool> TryExpandAsync(FilterType filterType);

        Task<bool> TryExpandOrScrollAsync(FilterType filterType);
    }
}
