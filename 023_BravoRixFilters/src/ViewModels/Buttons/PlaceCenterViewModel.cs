/*
 * Paint button for placing the vignette center. Starting paint publishes PlaceCenterModeChanged
 * with the filter model, and Escape unchecks the button. Each navigation change re-evaluates,
 * through the navigation manager, whether the mode can change, and collapsing the filter leaves
 * vignette editing.
 */
using Common.Filters.Events;
using Common.Filters.Events.FiltersEvents;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;
using Common.Localizer.Helpers;
using Prism.Events;
using System.Windows.Input;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Buttons;

namespace BravoRix.Filters.ViewModels.Buttons;

public class PlaceCenterViewModel : PaintButtonViewModel
{
    private readonly INavigationManager _navigationManager;
    private readonly IEventAggregator _eventAggregator;

    public PlaceCenterViewModel(FilterModel model, IEventAggregator eventAggregator, INavigationManager navigationManager)
        : base(model, TranslatorExtension.Translate("Place Vignette Center"), NavigationToViewEnum.VignetteEdit, eventAggregator)
    {
        _navigationManager = navigationManager;
        _eventAggregator = eventAggregator;

        // The handler does something only while the vignette edit view is the current module.
        model.CollapseStarted += OnCollapseStarted;
    }

    protected override void StartPaint()
    {
        var eventArgs = new FilterChangedParameters(FilterModel);
        _eventAggregator.GetEvent<PlaceCenterModeChanged>().Publish(eventArgs);
    }

    protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
    {
        Uncheck();
    }

    protected override void OnNavigationToModuleChanged(NavigationToViewEnum view)
    {
        base.OnNavigationToModuleChanged(view);
        SetIsCanChangeMode(_navigationManager);
    }

    private void OnCollapseStarted()
    {
        if (_navigationManager.IsCurrentModule(NavigationToViewEnum.VignetteEdit))
        {
            // Returns to the Filter module so vignette editing is not left open for a collapsed
            // filter.
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Filter);
        }
    }
}
