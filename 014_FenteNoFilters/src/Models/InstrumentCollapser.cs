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
        public Task CollapseLastExpandedAsync(ICollapsible currentExpanded)
        {
            // The instrument expanded before this one is collapsed, and the new one becomes
            // current.
            if (_current != currentExpanded)
            {
                ICollapsible previous = _current;
                _current = currentExpanded;
                Collapse(previous);
            }

            return Task.CompletedTask;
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
            ICollapsible previous = _current;
            _current = null;
            Collapse(previous);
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
            Collapse(_current);
        }

        /// <summary>
        /// IsBusy is true while the instrument collapses.
        /// </summary>
        private void Collapse(ICollapsible instrument)
        {
            if (instrument == null)
            {
                return;
            }

            _isBusy = true;
            try
            {
                instrument.FastCollapse();
            }
            finally
            {
                _isBusy = false;
            }
        }
    }
}
