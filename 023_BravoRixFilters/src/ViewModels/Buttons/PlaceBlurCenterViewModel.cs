/*
 * Paint button for placing a blur center, serving two modes chosen by the model's BlurType effect.
 * A value of 2 means radial blur editing; anything else, including a filter without that effect,
 * means tilt-shift editing. Pressing the button picks the mode and sets it as the paint view type
 * before the base check handling runs. Starting paint publishes the matching mode-changed event
 * with the filter model.
 */
using Common.Filters.Events;
using Common.Filters.Events.FiltersEvents;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Events;
using System.Windows.Input;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Buttons;

namespace BravoRix.Filters.ViewModels.Buttons;

public class PlaceBlurCenterViewModel : PaintButtonViewModel
{
    private readonly EffectModel _blurType;
    private readonly IEventAggregator _eventAggregator;

    public PlaceBlurCenterViewModel(FilterModel model, IEventAggregator eventAggregator) : base(model, TranslatorExtension.Translate("Place Blur Center"), NavigationToViewEnum.BlurEdit, eventAggregator)
    {
        _eventAggregator = eventAggregator;
         _blurType = model.GetEffect("BlurType");
    }

    protected override void CheckCommandExecute()
    {
        NavigationToViewEnum mode = GetNavigationMode();
        SetPaintViewType(mode);
        base.CheckCommandExecute();
    }

    public void CheckAndNavigateToMode()
    {
        CheckAsync().DontAwait(null);
    }

    protected override void StartPaint()
    {
        var eventArgs = new FilterChangedParameters(FilterModel);

        // A null effect compares unequal to 2, so it falls through to the tilt-shift event, which
        // matches GetNavigationMode.
        if (_blurType?.Value == 2)
        {
            _eventAggregator.GetEvent<PlaceBlurCenterModeChanged>().Publish(eventArgs);
        }
        else
        {
            _eventAggregator.GetEvent<TiltShiftModeChanged>().Publish(eventArgs);
        }
    }

    protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
    {
        Uncheck();
    }

    protected override NavigationToViewEnum GetNavigationMode()
    {
        if (_blurType?.Value != 2)
        {
            return NavigationToViewEnum.TiltShiftEdit;
        }
        return NavigationToViewEnum.BlurEdit;
    }

    protected override bool IsCurrentPaintMode()
    {
        // Either edit view counts as this button's paint mode, because this one button leads to
        // both.
        return NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.BlurEdit) ||
               NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.TiltShiftEdit);
    }

    public void UncheckWithoutHistory()
    {
        UncheckAsync().DontAwait(null);
    }
}
