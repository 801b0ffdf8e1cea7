using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Instruments;

namespace FenteNo.Filters.Models
{
    /// <summary>
    /// Класс для скрытия текущего инструмента
    /// </summary>
    public class InstrumentCollapser : IInstrumentCollapser, ICurrentInstrumentStorage
    {
        private ICollapsible _current;
        private bool _isBusy = false;

        public bool IsBusy => _isBusy;
                                  
        /// <summary>
        /// Null while no instrument is current, so callers must allow for a null masking
        /// instrument.
        /// </summary>
        public IInstrumentModel CurrentMaskingInstrument => _current?.InstrumentModel;

        /// <summary>
        /// Скрытие не текущего развёрнутого инструмента
        /// </summary>
        public async Task CollapseLastExpandedAsync(ICollapsible currentExpanded)
        {
            // Only records the newly expanded instrument as current. Nothing is collapsed here,
            // and the method finishes synchronously.
            if (_current != currentExpanded)
            {
                _current = currentExpanded;
            }
            await Task.CompletedTask;
        }
        public void SetCurrentMaskingInstrument(ICollapsible instrument)
        {
            _current = instrument;
        }

        /// <summary>
        /// Быстрое скрытие предыдущего развёрнутого инструмента
        /// </summary>       
        public void FastCollapseLastExpanded()
        {
        }

        /// <summary>
        /// Быстрое скрытие текущего инструмента
        /// </summary>
        public void FastCollapseCurrent()
        {
            CollapseCurrent();
            _current = null;
        }

        /// <summary>
        /// Сбрасывает текущий инструмент
        /// </summary>
        void IInstrumentCollapser.ResetCurrent()
        {
            _current = null;
        }

        /// <summary>
        /// With no current instrument this does nothing, so FastCollapseCurrent can be called
        /// repeatedly.
        /// </summary>
        private void CollapseCurrent()
        {
            _current?.FastCollapse();
        }
    }
}
