/*
 * Collapses expanded instrument panels, awaited or at once, and sets or resets the current masking
 * instrument, adding these changes to the read-only storage it extends.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces.Instruments;

namespace Common.Core.Interfaces.Instruments
{
    public interface IInstrumentCollapser : ICurrentInstrumentStorage
    {
        bool IsBusy { get; }

        Task CollapseLastExpandedAsync(ICollapsible currentExpanded = null);

        void SetCurrentMaskingInstrument(ICollapsible instrument);

        void FastCollapseLastExpanded();

        void FastCollapseCurrent();

        void ResetCurrent();
    }
}
