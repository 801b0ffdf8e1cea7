using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels;
using FilterViewModel = FenteNo.Filters.ViewModels.FilterViewModel;

namespace FenteNo.Filters.Interfaces
{
    /// <summary>
    /// Views for edits should come from IFilterViewFactory because of how edits are created and
    /// stored.
    /// </summary>
    public interface IFiltersFactory
    {
// Не должен быть доступен
// Доступ через IFilterViewFactory
// Причина: зависимости, подход создания Edits и их хранения
        /// <summary>
        /// Создать или взять из текущих фисьтров представление типа фильтра
        /// для определённого слоя.
        /// </summary>
        /// <param name="filterType"> Информация о фильтре </param>
        /// <returns> Представление фильтра </returns>
        IEditFilterView GetOrCreateView(FilterType filterType, IButtonInfo parentInfo);
        
        ViewModels.FilterViewModel CreateViewModel ( FilterModel filterModel, IButtonInfo parentInfo );
        
        ViewModels.FilterViewModel CreateViewModel ( IFilterDTO filter, IButtonInfo parentInfo, IEditsManager editsManager );
    }
}
