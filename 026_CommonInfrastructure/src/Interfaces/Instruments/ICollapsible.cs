using System;
using System.Threading.Tasks;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Instruments
{
    public interface ICollapsible
    {
        IInstrumentModel InstrumentModel { get; }

        /// <summary>
        /// Raised when the values of the instrument's filter have changed.
        /// </summary>
        event Action FilterValuesUpdated;

        void FastCollapse();

        Task SetInitExpandStateAsync();

        void ParentPanelOpened();

        void ParentPanelClosed();

        void NavigateToFilterPanel();

        void NavigateFromFilterPanel();

        Task StartNavigateFromFilterPanelAsync(ButtonType navigateToButtonType);

        Task ExpandAsync(bool isUserExpandFilter = false);

        /// <summary>
        /// Expands the panel, or brings it into view when it is open already.
        /// </summary>
        Task ExpandOrScrollAsync(bool isUserExpandFilter = false);
    }
}
