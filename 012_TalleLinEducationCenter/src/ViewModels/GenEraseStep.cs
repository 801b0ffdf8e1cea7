using System;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using Common.Infrastructure.Enums;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines a tutorial step to execute Generative Erase.
/// </summary>
public class GenEraseStep : IElementStep
{
    readonly IHintExecutor _hintExecutor;
    bool _isHook;

    /// <summary>
    /// Occurs when step is executed.
    /// </summary>
    public event Action StepExecuted;

    /// <summary>
    /// Initializes a new instance of the <see cref="GenEraseStep"/> class.
    /// </summary>
    /// <param name="hintExecutor">Instance of the <see cref="IHintExecutor" /> class.</param>
    public GenEraseStep(IHintExecutor hintExecutor)
    {
        _hintExecutor = hintExecutor;
    }

    /// <inheritdoc />
    public void HookElement()
    {
        UnHookElement();
        // Completion is driven only by the executor's GenEraseApplied event.
        _hintExecutor.GenEraseApplied += OnGenEraseApplied;
        _isHook = true;
    }

    void OnGenEraseApplied()
    {
        // A late event after unhooking is ignored, so the step fires at most once per hook.
        if (_isHook)
        {
            UnHookElement();
            StepExecuted?.Invoke();
        }
    }

    /// <inheritdoc />
    public void UnHookElement()
    {
        if (_isHook)
        {  
            _hintExecutor.GenEraseApplied -= OnGenEraseApplied;
            _isHook = false;
        }
    }

    /// <inheritdoc />
    public void NavigateTo()
    {
    }
}
