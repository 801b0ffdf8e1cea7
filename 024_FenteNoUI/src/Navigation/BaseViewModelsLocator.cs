/*
 * Base locator that wires view models into a Unity container and Prism's view model location. The
 * constructor registers the image view model and the brush view model as singletons.
 * InitViewModels resolves the image view model so it exists before any view asks for it.
 * Subclasses supply the concrete getters and use the RegisterView helpers, so a view type receives
 * a container-held singleton as its DataContext. RaiseDevelopCreated forwards a develop view model
 * to DevelopCreated subscribers.
 */
using System.ComponentModel;
using Common.Infrastructure.Extensions;
using Common.Core.Interfaces.ImageView;
using Common.MVVM;
using Common.GLImageView.ViewModels;
using FenteNo.DAM.Infrastructure.ViewModels.Locators;
using Prism.Mvvm;
using Common.Core.Interfaces;
using Unity;
using Common.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using System.Windows.Controls;
using Common.Infrastructure.Interfaces.ViewModels;

namespace FenteNo.UI.Navigation;

/// <summary>
/// Facade for ViewModels and Views
/// </summary>
// ReSharper disable once ClassNeverInstantiated.Global
public abstract class BaseViewModelsLocator : IViewModelsLocator
{
    #region Event

    public event Action<IDevelopViewModel> DevelopCreated;

    #endregion

    #region Private members

    private readonly IUnityContainer _container;

    #endregion

    #region Constructors

    /// <summary>
    /// View models facade constructor
    /// </summary>
    /// <param name="container"></param>
    protected BaseViewModelsLocator(IUnityContainer container)
    {
        _container = container;
        // These registrations run in the base constructor, so they exist before any subclass
        // constructor body adds its own or calls InitViewModels.
        _container.RegisterSingleton<IImageViewModel, GLImageViewModel>();
        _container.RegisterSingletons<IBrushViewModel, IBrushStateReporter, BrushViewModel>();
    }

    #endregion

    #region Virtual

    /// <summary>
    /// Create all main viewModels
    /// </summary>
    public virtual void InitViewModels()
    {
        // Resolving a singleton creates it once; the returned instance is discarded because only
        // its creation matters here.
        _container.Resolve<IImageViewModel>();
    }

    /// <summary>
    /// Get instument ViewModel
    /// </summary>
    /// <param name="instrumentType">Instrument type</param>
    public abstract IInstrument GetInstrumentViewModel(FilterType instrumentType);

    /// <summary>
    /// Get gallery filmstrip ViewModel
    /// </summary>
    public abstract INotifyPropertyChanged GetGalleryViewModel();

    /// <summary>
    /// Get instrument Erase ViewModel
    /// </summary>
    public abstract INotifyPropertyChanged GetEraseViewModel();

    public abstract INotifyPropertyChanged GetCloneStampViewModel();

    /// <summary>
    /// Return Membership tab ModelView by default register
    /// </summary>
    /// <returns></returns>
    public abstract INotifyPropertyChanged GetMembershipPageViewModel();

    /// <summary>
    /// Return Referral Program from main menu
    /// </summary>
    public abstract INotifyPropertyChanged GetReferralPageViewModel();
    
    public abstract INotifyPropertyChanged GetFeedbackPageViewModel();
    
    public abstract INotifyPropertyChanged GetShortcutsPageViewModel();
    
    public abstract INotifyPropertyChanged GetOnboardingPageViewModel();

    public abstract INotifyPropertyChanged GetVideoViewModel();

    #endregion

    #region Protected static methods

    protected static void RegisterView<TView, TViewModel>(IUnityContainer container)
        where TView : UserControl
        where TViewModel : ObservableItem
    {
        // Because the registration is a singleton, every TView created through Prism's locator
        // gets the same view model instance.
        container.RegisterSingleton<TViewModel>();
        ViewModelLocationProvider
            .Register<TView>(() => container.Resolve<TViewModel>());
    }

    protected static void RegisterView<TView, TFromViewModel, TViewModel>(IUnityContainer container)
        where TView : UserControl
        where TFromViewModel : INotifyPropertyChanged
        where TViewModel : TFromViewModel
    {
        // The factory resolves TFromViewModel, so views depend only on that type while the
        // container returns its single TViewModel instance.
        container.RegisterSingleton<TFromViewModel, TViewModel>();
        ViewModelLocationProvider
            .Register<TView>(() => container.Resolve<TFromViewModel>());
    }

    #endregion

    #region Protected methods

    protected void RaiseDevelopCreated(IDevelopViewModel developViewModel)
    {
        // With no subscribers this does nothing.
        DevelopCreated?.Invoke(developViewModel);
    }

    #endregion
}
