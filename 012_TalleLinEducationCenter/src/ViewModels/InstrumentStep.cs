using System;
using Common.Infrastructure.Enums;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines a tutorial step to execute code for workflow.
/// </summary>
public class InstrumentStep : IElementStep
{
    readonly IHintExecutor _hintExecutor;

    readonly NavigationToViewEnum _viewMode;

    readonly FilterType _filterType;

    bool _isHook;

    /// <summary>
    /// Occurs  when step is executed.
    /// </summary>
    public event Action StepExecuted;

    /// <summary>
    /// Initializes a new instance of the <see cref="InstrumentStep"/> class.
    /// </summary>
    /// <param name="filterType">Type of the filter.</param>
    /// <param name="viewMode">Type of the view.</param>
    /// <param name="hintExecutor">Instance of <see cref="IHintExecutor" /> class.</param>
    public InstrumentStep(FilterType filterType, NavigationToViewEnum viewMode, IHintExecutor hintExecutor)
    {
        _hintExecutor = hintExecutor;
        _viewMode = viewMode;
        _filterType = filterType;
    }

    /// <inheritdoc />
    public void HookElement()
    {
        UnHookElement();
        // Unhook first so the handler is never attached twice on repeated hooks.
        _hintExecutor.HookMode += ModeChanged;
        _isHook = true;
    }

    void ModeChanged(FilterType filterType)
    {
        // Only a mode change to this step's own filter type, while hooked, completes it.
        if (_isHook && filterType == _filterType)
        {
            // Detach before notifying so a re-hook from a handler starts clean.
            UnHookElement();
            StepExecuted?.Invoke();
        }
    }

    /// <inheritdoc />
    public void UnHookElement()
    {
        if (_isHook)
        {
            _hintExecutor.HookMode -= ModeChanged;
            _isHook = false; 
        }
    }

    /// <inheritdoc />
    public void NavigateTo()
    {
        _hintExecutor.NavigateToFilter(_filterType);
    }
}
