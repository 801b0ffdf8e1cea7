using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using TalleLin.EducationCenter.Models;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines a tutorial step to execute code for mask.
/// </summary>
public class MaskStep : IElementStep
{
    readonly IHintExecutor _hintExecutor;

    readonly IUserAction _userAction;

    FilterType _filterType;

    bool _isHook;

    /// <summary>
    /// Occurs  when step is executed.
    /// </summary>
    public event Action StepExecuted;

    /// <summary>
    /// Initializes a new instance of the <see cref="MaskStep"/> class.
    /// </summary>
    /// <param name="filterType">Type of the filter.</param>
    /// <param name="hintExecutor">Instance of <see cref="IHintExecutor"/> class.</param>
    public MaskStep(FilterType filterType, IHintExecutor hintExecutor)
    {
        _hintExecutor = hintExecutor;
        // Subscribed for the lifetime of the step and never removed, independent of the hook
        // state.
        _hintExecutor.DevelopCreated += OnDevelopCreated;
        _filterType = filterType;
        // The step owns its UserAction; the same instance must go to HookUserChange and
        // UnHookUserChange.
        var userAction = new UserAction();
        userAction.UserChangedMask += OnUserChangedMask;
        _userAction = userAction;
    }

    /// <inheritdoc />
    public void HookElement()
    {
        UnHookElement();
        // Completion comes from UserChangedMask on the registered user action, not from parameter
        // changes.
        _hintExecutor.HookUserChange(_filterType, _userAction);
        _isHook = true;
    }

    /// <inheritdoc />
    public void UnHookElement()
    {
        if (_isHook)
        {
            _hintExecutor.UnHookUserChange(_filterType, _userAction);
            _isHook = false;
        }
    }

    /// <inheritdoc />
    public void NavigateTo()
    {
        _hintExecutor.NavigateToFilter(_filterType);
    }

    void OnUserChangedMask()
    {
        // Ignores mask changes while unhooked, so StepExecuted fires at most once per hook.
        if (_isHook)
        {
            UnHookElement();
            StepExecuted?.Invoke();
        }
    }

    void OnDevelopCreated()
    {
        // A hooked step hooks again into the new develop; an unhooked step leaves it alone.
        if (_isHook)
        {
            HookElement();
        }
    }
}
