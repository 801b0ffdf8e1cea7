/*
 * Supplies views to navigation subclasses. Trial activation, subscription overdue and password
 * notification views are created on first request and then reused. Login and license views are
 * built fresh on each request, and the login variant depends on IsChineseVersion. The single-image
 * and picker modules each keep one HandViewModel over an image view from the factory, with
 * different control settings, but wrap it in a new HandView on every call. Initializing view
 * models and getting the gallery strip view model are passed through to the locator.
 */
using System.ComponentModel;
using System.Windows;
using FenteNo.DAM.Core.Interfaces;
using Prism.Events;
using FenteNo.UI.Helpers;
using FenteNo.UI.Interfaces;
using Common.Infrastructure.Mediators;
using FenteNo.UI.Views.Trial;
using Common.Core.Interfaces.ImageView;
using FenteNo.DAM.Core.Mediators;
using FenteNo.UI.Views;
using Common.MVVM;
using FenteNo.DAM.Infrastructure.ViewModels.Locators;
using Common.Core.DataModels;
using Common.Core.Images.Base;
using Common.Hand.Views;
using Common.Hand.ViewModels;

namespace FenteNo.UI.Navigation;

public abstract class BaseNavigationFactory
{
    #region Private members

    private readonly IViewModelsLocator _viewModelsLocator;

    protected readonly IEventAggregator _eventAggregator;

    private ActivationWebView _activationView;
    private SubscriptionOverdueView _subscriptionOverdueView;
    private ChangePasswordView _passwordNotificationView;
    private HandViewModel _handViewModel;
    private readonly ISingleImageViewFactory _singleImageViewFactory;
    private readonly Common.Infrastructure.Interfaces.IApplicationInfo _applicationInfo;
    /// <summary>
    /// Holds whichever hand module view was built last; both module getters overwrite it.
    /// </summary>
    private HandView _handModule;
    /// <summary>
    /// This is kept apart from _handViewModel, so the picker and single-image modules keep separate
    /// settings and state.
    /// </summary>
    private HandViewModel _pickerViewModel;

    #endregion

    #region Constructor

    protected BaseNavigationFactory(IViewModelsLocator viewModelsLocator, IEventAggregator eventAggregator, ISingleImageViewFactory singleImageViewFactory, Common.Infrastructure.Interfaces.IApplicationInfo applicationInfo)
    {
        _viewModelsLocator = viewModelsLocator;
        _eventAggregator = eventAggregator;
        _singleImageViewFactory = singleImageViewFactory;
        _applicationInfo = applicationInfo;
    }

    #endregion

    #region Public methods

    public void InitViewModels()
    {
        _viewModelsLocator.InitViewModels();
    }

    public INotifyPropertyChanged GetStripeViewModel()
    {
        return _viewModelsLocator.GetGalleryViewModel();
    }

    #endregion

    #region Protected methods

    protected IImageView GetImageView()
    {
        return _singleImageViewFactory.GetSingleImageView();
    }

    /// <summary>
    /// Return trial module, create first if it null
    /// </summary>
    protected FrameworkElement GetTrialView()
    {
        // Created on first call and cached, so repeated navigation reuses the same view instance.
        return _activationView ?? (_activationView = new ActivationWebView());
    }

    /// <summary>
    /// Return subscription overdue module, create first if it null
    /// </summary>
    protected FrameworkElement GetSubscriptionOverdueView()
    {
        return _subscriptionOverdueView ?? (_subscriptionOverdueView = new SubscriptionOverdueView());
    }

    protected FrameworkElement GetLoginView()
    {
        // Casting both branches gives the conditional a common FrameworkElement type.
        return _applicationInfo.IsChineseVersion
            ? (FrameworkElement) new LoginViewCN()
            : (FrameworkElement) new LoginView();
    }

    protected FrameworkElement GetChooseLicenseView()
    {
        return new LicensesView();
    }

    /// <summary>
    /// Return view for password notification, create first if it null
    /// </summary>
    /// <returns></returns>
    protected FrameworkElement GetPasswordNotificationView()
    {
        return _passwordNotificationView ?? (_passwordNotificationView = new ChangePasswordView());
    }

    protected FrameworkElement GetSingleImageViewModule()
    {
        if (_handViewModel == null)
        {
            // The command mediator is looked up only on the first call. Its gallery navigation
            // command is wrapped as a DelegateCommand and placed in the module settings.
            var serviceMediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            var settings = ControlSettingsHelper.CreateSingleImageViewSettings(serviceMediator.GalleryCommands.NavigateToGalleryView.ToDelegateCommand(), true);
            _handViewModel = new HandViewModel(GetImageView(), _eventAggregator, settings);
        }

        // A new HandView wraps the cached view model on every call. The view model's state
        // therefore carries over between navigations, while the view instance does not.
        _handModule = new HandView(_handViewModel);
        return _handModule;
    }

    protected FrameworkElement GetPickerModule()
    {
        if (_pickerViewModel == null)
        {
            var settings = ControlSettingsHelper.CreatePickerSettings();
            _pickerViewModel = new HandViewModel(GetImageView(), _eventAggregator, settings);
        }

        _handModule = new HandView(_pickerViewModel);
        return _handModule;
    }

    #endregion
}
