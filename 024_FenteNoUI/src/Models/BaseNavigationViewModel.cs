/*
 * Base class for wizard-style pages driven by an INavigationService. The view's load command runs
 * OnLoaded, which notifies the service, awaits the page's OnNavigatedTo with the service's current
 * mode and parameter, then notifies again and calls OnDataLoaded. Next and Back are cached Prism
 * commands whose execute and can-execute hooks subclasses override. Back defaults to the service's
 * GoBack. Cancel defaults to Finish, which clears the current view key and then closes the dialog.
 * Title, IsBusy and IsCanReset raise change notifications through SetProperty.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Common.MVVM;
using Prism.Commands;
using System.Windows.Navigation;
using FenteNo.UI.Interfaces;

namespace FenteNo.UI.Models;

public abstract class BaseNavigationViewModel : ObservableItem
{
    #region Fields

    private bool _isBusy;
    private bool _isCanReset;
    private string _title;

    #endregion

    #region Protected members

    protected readonly INavigationService _navigationService;

    #endregion

    #region Private members

    private ICommand _loadedCommand;
    private DelegateCommand _goNextCommand;
    private DelegateCommand _goBackCommand;
    private DelegateCommand _cancelCommand;

    #endregion

    #region Properties

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => SetProperty(ref _isBusy, value);
    }

    public bool IsCanReset
    {
        get => _isCanReset;
        set => SetProperty(ref _isCanReset, value);
    }

    public virtual bool IsHdrSettingsEnabled => false;

    public virtual bool IsNotSingleBracket => true;
    /// <summary>
    /// This is an auto-property, so unlike the properties above it raises no change notification
    /// when it is set.
    /// </summary>
    public bool IsSettingsEnabled { get; set; }

    #endregion

    #region Commands

    /// <summary>
    /// Each command is created on first access and then cached, so bindings and code share one
    /// instance. Calling RaiseCanExecuteChanged on that instance is what makes bound controls
    /// requery the can-execute hooks.
    /// </summary>
    public ICommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new DelegateCommand(OnLoaded));

    public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnCancel));

    public DelegateCommand GoNextCommand =>
        _goNextCommand ?? (_goNextCommand = new DelegateCommand(GoNextCommandExecute, GoNextCommandCanExecute));

    public DelegateCommand GoBackCommand =>
        _goBackCommand ?? (_goBackCommand = new DelegateCommand(GoBackCommandExecute, GoBackCommandCanExecute));

    #endregion

    #region Constructors

    protected BaseNavigationViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    #endregion

    #region Virtual

    public virtual Task OnNavigatedTo(NavigationMode mode, object parameter = null)
    {
        return Task.CompletedTask;
    }

    public virtual bool CanGoBack()
    {
        return true;
    }

    public virtual void CleanData()
    {

    }

    public virtual void Reset() { }

    public virtual void KeyDownCommand(System.Windows.Input.KeyEventArgs args) { }

    #endregion

    #region Private methods

    /// <summary>
    /// This handler is async void because it runs as a command callback. OnDataUpdated runs both
    /// before and after the await, so the service is notified once with the page's initial state
    /// and again after OnNavigatedTo has loaded data. OnDataLoaded runs last.
    /// </summary>
    private async void OnLoaded()
    {
        OnDataUpdated();

        await OnNavigatedTo(_navigationService.CurrentMode, _navigationService.Parameter);

        OnDataUpdated();
        OnDataLoaded();
    }

    protected virtual void OnDataUpdated()
    {
        _navigationService.OnDataUpdated();
    }

    protected virtual void OnDataLoaded() { }

    protected virtual void OnCancel()
    {
        Finish();
    }

    #endregion

    #region Protected methods

    protected void Finish()
    {
        // The key is cleared before CloseDialog, so the service no longer holds this view as
        // current when the dialog closes.
        _navigationService.CurrentViewKey = null;
        _navigationService.CloseDialog();
    }

    /// <summary>
    /// This is the only abstract member, so every concrete page must define what Next does.
    /// </summary>
    protected abstract void GoNextCommandExecute();

    protected virtual bool GoNextCommandCanExecute()
    {
        return true;
    }

    protected virtual bool GoBackCommandCanExecute()
    {
        return true;
    }

    protected virtual void GoBackCommandExecute()
    {
        _navigationService.GoBack();
    }

    /// <summary>
    /// Whether Reset is available follows IsCanReset directly.
    /// </summary>
    protected virtual bool ResetCommandCanExecute()
    {
        return IsCanReset;
    }

    /// <summary>
    /// Remove all images
    /// </summary>
    public virtual void RemoveAllImages() { }

    #endregion
}
