/*
 * Shared base for promo pages hosted in an embedded web view. The constructor builds promo browser
 * settings tied to this instance, creates the WebViewModel at a fixed 875 by 615 size and routes
 * its close request to the close path. IsVisible governs the host and IsContentVisible governs the
 * page. Navigating to the view sets only IsVisible and loads the initial URL, ShowCommand sets
 * both flags, and OnClose clears both. Subclasses supply the start URL and may override OnShow and
 * OnClose.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Login.DataModels;
using Common.Login.Interfaces;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Common.WebBrowser.ViewModels;
using Prism.Commands;
using Prism.Events;
using FenteNo.UI.ViewModels.Account;
using Common.Infrastructure.Events.WebEvents;
using TalleLin.Core.Templates.Navigation;


namespace TalleLin.UI.ViewModels.WebPromo;

public abstract class WebViewViewModel : EvderiaBaseWebViewModel, INavigationItem, IPromoWebClient, IEvderiaWebClient
{
	private const int DefaultBrowserWidth = 875;
	private const int DefaultBrowserHeight = 615;
	private readonly IEventAggregator _eventAggregator;
	private bool _isVisible;
	private bool _isContentVisible;
	private DelegateCommand _closeCommand;
	private DelegateCommand _showCommand;

	protected EvderiaAPIHelper EvderiaAPIHelper { get; private set; }

	protected override string OfflineErrorMessage => DefaultOfflineErrorMessage;

	//---------------------------------------------------------------------------------------------
	// Life cycle
	//---------------------------------------------------------------------------------------------

	#region Life cycle

	public WebViewViewModel(IAccountManager accountManager, EvderiaAPIHelper evderiaAPIHelper, 
		IDialogCreator dialogCreator, IEventAggregator eventAggregator) : base(accountManager, dialogCreator)
	{
		// A null helper throws here through OrThrowIfNull; the event aggregator is stored without
		// a check.
		EvderiaAPIHelper = evderiaAPIHelper.OrThrowIfNull(nameof(evderiaAPIHelper));
		_eventAggregator = eventAggregator;
		// WebBrowserSettings is assigned before the WebViewModel is built, because that model is
		// created from it.
		WebBrowserSettings = new PromoWebSettings(this);

		InitDefaultWebBrowserSettings();
		WebViewModel = new WebViewModel(WebBrowserSettings, null);
		WebViewModel.CanGoBackUpdated += OnCanGoBackUpdated;
		WebViewModel.SetBrowserSize(DefaultBrowserWidth, DefaultBrowserHeight);
		// A close request from the page takes the same path as the close command, including the
		// HideWebScreen event.
		WebViewModel.CloseRequested += CloseCommandExecute;
	}

	public void OnNavigateTo()
	{
		// Makes the host visible and starts loading. IsContentVisible is not set here; OnShow sets
		// it.
		IsVisible = true;
		NavigateToInitialUrl();
	}

	public void OnNavigateFrom()
	{
		OnClose();
	}

	#endregion


	//---------------------------------------------------------------------------------------------
	// Properties
	//---------------------------------------------------------------------------------------------

	#region Properties

	public bool IsVisible
	{
		get => _isVisible;
		private set => SetProperty(ref _isVisible, value);
	}

	public bool IsContentVisible
	{
		get => _isContentVisible;
		private set => SetProperty(ref _isContentVisible, value);
	}

	public DelegateCommand CloseCommand => _closeCommand ??= new DelegateCommand(CloseCommandExecute);
	#endregion

	private void CloseCommandExecute()
	{
		// Only this path publishes HideWebScreen; OnNavigateFrom closes without publishing it.
		_eventAggregator.GetEvent<HideWebScreen>().Publish();
		OnClose();
	}

	protected virtual void OnClose()
	{
		// The inherited troubleshoot token is cancelled before both flags go false.
		CancelTroubleshootCancellationToken();
		IsContentVisible = false;
		IsVisible = false;
	}

    //---------------------------------------------------------------------------------------------
    // Properties
    //---------------------------------------------------------------------------------------------

    #region Properties

    public DelegateCommand ShowCommand => _showCommand ??= new DelegateCommand(ShowCommandExecute);

    #endregion

    private void ShowCommandExecute()
    {
        OnShow();
    }

    /// <summary>
    /// Virtual so that subclasses can extend showing. The base sets both flags, which OnClose
    /// clears again.
    /// </summary>
    protected virtual void OnShow()
    {
        IsVisible = true;
        IsContentVisible = true;
    }
}
