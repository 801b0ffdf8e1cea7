using System;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces.Tutorial;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines a tutorial step to execute code for workflow wizard template.
/// </summary>
public class TemplateStep : IElementStep
{
    readonly IHintExecutor _hintExecutor;
    bool _isHook;

    /// <summary>
    /// Occurs when step is executed.
    /// </summary>
    public event Action StepExecuted;

    /// <summary>
    /// Initializes a new instance of the <see cref="TemplateStep"/> class.
    /// </summary>
    /// <param name="hintExecutor">Instance of the <see cref="IHintExecutor" /> class.</param>
    public TemplateStep(IHintExecutor hintExecutor)
    {
        _hintExecutor = hintExecutor;
    }

    /// <inheritdoc />
    public void HookElement()
    {
        UnHookElement();
        _hintExecutor.SuggestedTemplateSelected += OnSuggestedTemplateSelected;
        _isHook = true;
    }

    void OnSuggestedTemplateSelected(string templateName)
    {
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
            _hintExecutor.SuggestedTemplateSelected -= OnSuggestedTemplateSelected;
            _isHook = false;
        }
    }

    /// <inheritdoc />
    public void NavigateTo()
    {
        _hintExecutor.NavigateToTemplate();
    }
}
