using Common.Filters.Interfaces;

namespace FenteNo.Filters.Interfaces
{
    public interface IFilterView
    {
        DAM.Infrastructure.ViewModels.Instruments.IInstrument Data { get; }

        /// <summary>
        /// Делает фильтр недоступным для работы
        /// </summary>
        void Freeze();
    }
}
