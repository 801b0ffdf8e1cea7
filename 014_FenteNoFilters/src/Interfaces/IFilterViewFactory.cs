/*
 * Produces views for instrument view models, either as plain filter views, edit views or tool
 * views. It also creates a tool instrument view model from a filter type, a parent button
 * description, a collapser and an edits manager. The two using aliases fix which IInstrument and
 * IInstrumentCollapser the signatures refer to.
 */
using Common.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Edits;
using IInstrumentCollapser = Common.Core.Interfaces.Instruments.IInstrumentCollapser;
using IInstrument = FenteNo.DAM.Infrastructure.ViewModels.Instruments.IInstrument;

namespace FenteNo.Filters.Interfaces
{
    public interface IFilterViewFactory
    {
        IFilterView GetFilterView(IInstrument viewModel);
        
        IEditFilterView GetEditView(IInstrument viewModel);

        IInstrument CreateToolViewModel(FilterType filterType, IButtonInfo parentInfo, IInstrumentCollapser collapser, IEditsManager editManager);

        IEditFilterView GetToolView(ITool viewModel);
    }
}
