/*
 * Paint button for placing the sun center of a sun-rays effect. Starting paint asks the current
 * masking instrument, if there is one, to switch to sun-rays, and Escape unchecks the button.
 */
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Prism.Events;
using System.Windows.Input;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Buttons;

namespace BravoRix.Filters.ViewModels.Buttons;

public class PaintSunRaysViewModel : PaintButtonViewModel
{
    private readonly IInstrumentCollapser _collapser;

    public PaintSunRaysViewModel(
        FilterModel filterModel,
        IEventAggregator eventAggregator,
        IInstrumentCollapser collapser)
        : base(filterModel, TranslatorExtension.Translate("Place Sun Center"), NavigationToViewEnum.SunRaysEdit, eventAggregator)
    {
        _collapser = collapser;
    }

    protected override void StartPaint()
    {
        _collapser.CurrentMaskingInstrument?.NavigateToSunRays();
    }

    protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
    {
        Uncheck();
    }

    public void UncheckWithoutHistory()
    {
        // Fire-and-forget uncheck: the task is not awaited, so the caller continues before it
        // finishes.
        UncheckAsync().DontAwait(null);
    }
}
