/*
 * Backs the plugin-version home page. It exposes an injected InstallPluginViewModel for the view
 * to bind to and a purchase command. The command publishes ShowPurchase through the event
 * aggregator with no payload, so opening the purchase flow is left to whatever subscribes.
 */
using Prism.Commands;
using Prism.Events;
using Common.Core.Interfaces;
using Common.Infrastructure.Events.LicenseEvents;
using Common.MVVM;

namespace FenteNo.UI.ViewModels.Plugin;

public class PluginVersionHomeViewModel : ObservableItem, INavigateAware
{
    #region Servivces
    private readonly IEventAggregator _eventAggregator;
    #endregion

    #region Variables
    private InstallPluginViewModel _installPluginViewModel;
    #endregion

    #region Commands
    private DelegateCommand _purchaseCommand;

    public DelegateCommand PurchaseCommand
    {
        // Created on first read and cached, so bindings always get the same command.
        get { return _purchaseCommand ?? (_purchaseCommand = new DelegateCommand(PurchaseCommandExecute)); }
    }
    #endregion

    #region Properties

    public InstallPluginViewModel InstallPluginViewModel
    {
        get
        {
            return _installPluginViewModel;
        }
        // The setter is private, and only the constructor assigns this property.
        private set
        {
            SetProperty(ref _installPluginViewModel, value);
        }
    }

    #endregion

    #region Constructor
    public PluginVersionHomeViewModel(IEventAggregator eventAggregator, InstallPluginViewModel installPluginViewModel)
    {
        _eventAggregator = eventAggregator;
        InstallPluginViewModel = installPluginViewModel;
    }

    #endregion

    #region Methode
    /// <summary>
    /// The navigation hooks do nothing, so the plugin list built at construction is not refreshed
    /// when the page is shown again.
    /// </summary>
    public void OnNavigateFrom()
    {
    }

    public void OnNavigateTo()
    {
    }

    private void PurchaseCommandExecute()
    {
        // Prism runs every current subscriber of ShowPurchase. If none are subscribed, publishing
        // has no effect.
        _eventAggregator.GetEvent<ShowPurchase>().Publish();
    }
    #endregion
}
