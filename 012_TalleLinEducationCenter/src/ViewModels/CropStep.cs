using System;
using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Prism.Events;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines a tutorial step to execute code for crop.
/// </summary>
public class CropStep : IElementStep
{
    readonly IHintExecutor _hintExecutor;

    readonly NavigationToViewEnum _viewMode;

    readonly IRenderManager _renderManager;

    readonly FilterType _filterType;

    NavigationToViewEnum _previousView;

    ICropAdjustment _previousCrop;

    bool _isHook;

    /// <summary>
    /// Occurs  when step is executed.
    /// </summary>
    public event Action StepExecuted;

    /// <summary>
    /// Initializes a new instance of the <see cref="CropStep"/> class.
    /// </summary>
    /// <param name="filterType">Type of the filter.</param>
    /// <param name="viewMode">Type of the view.</param>
    /// <param name="hintExecutor">Instance of <see cref="IHintExecutor" /> class.</param>
    /// <param name="eventAggregator">>Instance of the <see cref="IEventAggregator" /> class.</param>
    /// <param name="renderManager">Instance of the <see cref="IRenderManager" /> class.</param>
    public CropStep(FilterType filterType, NavigationToViewEnum viewMode, IHintExecutor hintExecutor, IEventAggregator eventAggregator, IRenderManager renderManager)
    {
        _hintExecutor = hintExecutor;
        _viewMode = viewMode;
        _renderManager = renderManager;
        _filterType = filterType; 
        // Subscribed for the lifetime of the step, not only while hooked, so the crop snapshot
        // keeps tracking navigation even before HookElement runs.
        eventAggregator.GetEvent<NavigationToModuleFinishedEvent>().Subscribe(OnNavigationToModuleFinished, ThreadOption.UIThread, false);
    }

    /// <inheritdoc/>
    public void HookElement()
    {
        // Unhooking first keeps ModeChanged from being attached twice when HookElement is called
        // repeatedly.
        UnHookElement();
        _hintExecutor.HookMode += ModeChanged;
        _isHook = true;
    }

    void ModeChanged(FilterType filterType)
    {
        // Both the hook flag and the filter type must match, so a mode change before hooking or
        // for another filter never completes the step.
        if (_isHook && filterType == _filterType)
        {
            // Unhook before raising StepExecuted so a handler that re-hooks or raises again cannot
            // fire the step a second time.
            UnHookElement();
            StepExecuted?.Invoke();
        }
    }

    /// <inheritdoc/>
    public void UnHookElement()
    {
        if (_isHook)
        {
            _hintExecutor.HookMode -= ModeChanged;
            _isHook = false; 
        }
    }

    /// <inheritdoc/>
    public void NavigateTo()
    {
        _hintExecutor.NavigateToFilter(_filterType);
    }

    void OnNavigationToModuleFinished(NavigationToViewEnum view)
    {
        if (view == NavigationToViewEnum.Crop)
        {
            // Entering the crop view snapshots the current crop; a null storage leaves the
            // snapshot null.
            _previousCrop = _renderManager.ImageStorage?.CropAdjustment;
        }
        else if (_previousView == NavigationToViewEnum.Crop)
        {
            if (IsCropChanged())
            {
                // Reuses the mode-change path, so completion still requires the step to be hooked
                // and its filter type to be Crop.
                ModeChanged(FilterType.Crop);
            }
        }

        // Must run after the checks above, which read the view being left.
        _previousView = view;
    }

    bool IsCropChanged()
    {
        ICropAdjustment actualCrop = _renderManager.ImageStorage?.CropAdjustment;

        // Null to non-null counts as a change; non-null to null counts as a change through
        // Equals(null); null to null does not.
        if (_previousCrop != null && !_previousCrop.Equals(actualCrop) ||
            _previousCrop == null && actualCrop != null)
        {
            return true;
        }

        return false;
    }
}
