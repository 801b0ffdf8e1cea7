using System;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Onboarding;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// ViewModel for displaying Tooltips.
/// </summary>
public class ToolTipsViewModel : ObservableItem
{
    readonly IOnboardingService _onboardingService;

    /// <summary>
    /// string template to display tips count, for example: Tip {0} of {1}
    /// </summary>
    readonly string _tipInfoText;

    ToolTip _currentToolTip;

    bool _isPreviousTipAvailable;

    string _currentTipText;

    string _nextTipText;
    string _toolTipTitle;
    string _toolTipDescription;

    DelegateCommand _nextTipCommand;
    DelegateCommand _previousTipCommand;
    DelegateCommand _closeOnboardingCommand;

    /// <summary>
    /// Occurs when onboarding is finished.
    /// </summary>
    public event Action FinishOnboarding;

    /// <summary>
    /// Executes NextTip command.
    /// </summary>
    public DelegateCommand NextTipCommand => _nextTipCommand ??= new DelegateCommand(NextTipCommandExecute);

    /// <summary>
    /// Executes PreviousTip command.
    /// </summary>
    public DelegateCommand PreviousTipCommand => _previousTipCommand ??= new DelegateCommand(PreviousTipCommandExecute);

    /// <summary>
    /// Executes CloseOnboarding command.
    /// </summary>
    public DelegateCommand CloseOnboardingCommand => _closeOnboardingCommand ??= new DelegateCommand(CloseOnboardingCommandExecute);

    /// <summary>
    /// Gets or sets current tooltip.
    /// </summary>
    public ToolTip CurrentToolTip
    {
        get => _currentToolTip;
        set => SetProperty(ref _currentToolTip, value);
    }

    /// <summary>
    /// Gets or sets indicates whether PreviousTip button is available to click.
    /// </summary>
    public bool IsPreviousTipAvailable
    {
        get => _isPreviousTipAvailable;
        set => SetProperty(ref _isPreviousTipAvailable, value);
    }

    /// <summary>
    /// Gets or sets title of the tooltip.
    /// </summary>
    public string ToolTipTitle
    {
        get => _toolTipTitle;
        set => SetProperty(ref _toolTipTitle, value);
    }

    /// <summary>
    /// Gets or sets description of the tooltip.
    /// </summary>
    public string ToolTipDescription
    {
        get => _toolTipDescription;
        set => SetProperty(ref _toolTipDescription, value);
    }

    /// <summary>
    /// Gets or sets current tip number.
    /// </summary>
    public string CurrentTipText
    {
        get => _currentTipText;
        set => SetProperty(ref _currentTipText, value);
    }

    /// <summary>
    /// Gets or sets next tip button text.
    /// </summary>
    public string NextTipText
    {
        get => _nextTipText;
        set => SetProperty(ref _nextTipText, value);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolTipsViewModel"/> class.
    /// </summary>
    /// <param name="onboardingService">Instance of the <see cref="IOnboardingService"/> class.</param>
    public ToolTipsViewModel(IOnboardingService onboardingService)
    {
        _onboardingService = onboardingService;
        // Translated once at construction; later language changes do not update it.
        _tipInfoText = "Tip {0} of {1}".Translate();
    }
        
    /// <summary>
    /// Initializes toolTips
    /// </summary>
    public void InitToolTips()
    {
        _onboardingService.LoadToolTips();
        // Must be read after LoadToolTips so the current tip reflects the loaded list.
        CurrentToolTip = _onboardingService.CurrentToolTip;
        UpdateStep();
    }

    void RestartOnboarding()
    {
        _onboardingService.RestartOnboarding();
        CurrentToolTip = _onboardingService.CurrentToolTip;
        UpdateStep();
    }

    void UpdateStep()
    {
        // The service index is zero-based; display numbering starts at 1.
        int currentTipNumber = _onboardingService.CurrentTipNumber + 1;
        CurrentTipText = string.Format(_tipInfoText, currentTipNumber, _onboardingService.ToolTipsCount);
        // Assumes CurrentToolTip is set; a null tip after loading or restart would throw here.
        ToolTipDescription = CurrentToolTip.Description.Translate();
        ToolTipTitle = CurrentToolTip.Title.Translate();
        // The last tip shows Got it; the next press then closes onboarding.
        IsPreviousTipAvailable = currentTipNumber != 1;
        NextTipText = currentTipNumber == _onboardingService.ToolTipsCount ? "Got it".Translate() : "Next".Translate();
    }

    void NextTipCommandExecute()
    {
        ToolTip nextToolTip = _onboardingService.GetNextToolTip();
        // The service returning the same tip means there is no next one, so Next at the end closes
        // onboarding.
        if (CurrentToolTip != nextToolTip)
        {
            CurrentToolTip = nextToolTip;
            UpdateStep();
            return;
        }

        CloseOnboardingCommandExecute();
    }

    void PreviousTipCommandExecute()
    {
        CurrentToolTip = _onboardingService.GetPreviousToolTip();
        UpdateStep();
    }

    void CloseOnboardingCommandExecute()
    {
        // Restarting before raising FinishOnboarding leaves the carousel on the first tip for the
        // next time it is shown.
        RestartOnboarding();
        FinishOnboarding?.Invoke();
    }
}
