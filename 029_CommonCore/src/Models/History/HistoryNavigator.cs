using System.Threading.Tasks;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Instruments;

namespace Common.Core.Models.History
{
    /// <summary>
    /// Leaves the open tool, so that a history step is undone or redone on the plain view of the
    /// image.
    /// </summary>
    public class HistoryNavigator : IHistoryNavigator
    {
        private readonly IInstrumentCollapser _instrumentCollapser;

        public HistoryNavigator(IInstrumentCollapser instrumentCollapser)
        {
            _instrumentCollapser = instrumentCollapser;
        }

        public Task NavigateToMoveModeAsync() => _instrumentCollapser.CollapseLastExpandedAsync();
    }
}
