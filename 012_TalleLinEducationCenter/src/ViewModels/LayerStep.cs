using System;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines a tutorial step to execute code for Workflow wizard layer.
/// </summary>
public class LayerStep : IElementStep
{
    readonly IHintExecutor _hintExecutor;
    bool _isHook;

    /// <summary>
    /// Occurs when step is executed.
    /// </summary>
    public event Action StepExecuted;

    /// <summary>
    /// Initializes a new instance of the <see cref="LayerStep"/> class.
    /// </summary>
    /// <param name="hintExecutor">Instance of the <see cref="IHintExecutor" /> class.</param>
    public LayerStep(IHintExecutor hintExecutor)
    {
        _hintExecutor = hintExecutor;
    }

    /// <inheritdoc />
    public void HookElement()
    {
        UnHookElement();
        // Completion is driven only by the executor's LayerSelected event.
        _hintExecutor.LayerSelected += OnLayerSelected;
        _isHook = true;
    }

    void OnLayerSelected()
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
            _hintExecutor.LayerSelected -= OnLayerSelected;
            _isHook = false;
        }
    }

    /// <inheritdoc />
    public void NavigateTo()
    {
        _hintExecutor.NavigateToAddLayer();
    }
}
