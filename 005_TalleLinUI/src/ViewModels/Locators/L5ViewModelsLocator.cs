/*
 * Wires the app's view models into the Unity container at construction and implements the base
 * locator's getters by resolving them. Types registered as singletons share one instance for every
 * resolve. VideoViewModel has a plain type registration, which in Unity yields a new instance for
 * each resolve. RegisterView pairs views with their view models, and the two layers pages are
 * bound directly through Prism's ViewModelLocationProvider. InitViewModels resolves the gallery,
 * develop and library view models in a fixed order after the base initialisation.
 */
using Prism.Events;
using Prism.Mvvm;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Unity;
using System.ComponentModel;
using System.Windows;
using Common.Core.Interfaces.ImageView;
using Common.Crop.ViewModels;
using Common.Crop.Views;
using Common.HorizonControl.ViewModels;
using Common.HorizonControl.Views;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.Checklist;
using TalleLin.UI.ViewModels.Help;
using TalleLin.UI.ViewModels.LeftPanel.Layers;
using TalleLin.UI.ViewModels.Modes;
using TalleLin.UI.ViewModels.RightPanel;
using TalleLin.UI.ViewModels.RightPanel.Instruments.CloneStamp;
using TalleLin.UI.ViewModels.RightPanel.Library;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Container;
using TalleLin.UI.ViewModels.UserQualification;
using TalleLin.UI.ViewModels.WebPromo;
using TalleLin.UI.Views;
using TalleLin.UI.Views.LeftPanel;
using TalleLin.UI.Views.LeftPanel.Layers;
using TalleLin.UI.Views.RightPanel;
using TalleLin.UI.Views.RightPanel.Library;
using TalleLin.UI.Views.RightPanel.Masking;
using TalleLin.UI.Views.UserQualification;
using FenteNo.DAM.Gallery.ViewModels;
using FenteNo.DAM.Gallery.Views;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.UI.ViewModels.Account;
using FenteNo.UI.ViewModels.Plugin;
using FenteNo.UI.ViewModels.Trial;
using FenteNo.UI.ViewModels.Video;
using FenteNo.UI.Views;
using FenteNo.UI.Views.Dialogs;
using FenteNo.UI.Views.Plugin;
using FenteNo.UI.Views.Trial;
using FenteNo.UI.Views.Video;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Luminosity.ViewModels;
using Common.Luminosity.Views;
using Common.Native;
using Common.RadialGradient.ViewModels;
using Common.RadialGradient.Views;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.EventArgs;
using Common.UI;
using Common.UI.Interfaces.MenuItems;
using Common.WebBrowser;
using FenteNo.DAM.Library;
using BravoRix.MainContent;
using Common.Erase;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Localizer.Helpers;
using Common.Luminosity;
using Common.RadialGradient;
using Common.Transformation;
using Common.Web;
using Common.HorizonControl;
using Common.Settings;
using Common.SmartObjectBrush;
using Common.UI.DataModels;
using Common.UI.ViewModels;
using CyraTo;
using FenteNo.Instruments.ViewModels;
using FenteNo.UI.Models;
using FenteNo.UI.Navigation;
using FenteNo.WebView;

namespace TalleLin.UI.ViewModels.Locators
{
    public class L5ViewModelsLocator : BaseViewModelsLocator
    {
        private readonly IUnityContainer _container;

        public L5ViewModelsLocator(IUnityContainer container) : base(container)
        {
            _container = container.OrThrowIfNull(nameof(container));

            // Singleton registrations: every Resolve of these types returns the same instance for
            // the lifetime of the container.
            _container.RegisterSingleton<GalleryViewModel>();
            _container.RegisterSingleton<LibraryViewModel>();
            _container.RegisterSingleton<LayersViewModel>();
            _container.RegisterSingleton<AddNewLayerViewModel>();
            _container.RegisterSingleton<L5EraseViewModel>();
            _container.RegisterSingleton<L5CloneStampViewModel>();
            _container.RegisterSingleton<CloneStampControlsViewModel>();

            RegisterView<GalleryView, GalleryViewModel>(_container);
            RegisterView<DragDropPhotosView, DragDropPhotosViewModel>(_container);
            RegisterView<ProjectsView, ProjectsViewModel>(_container);
            RegisterView<UnavailableImageView, UnavailableImageViewModel>(_container);
            RegisterView<LibraryView, LibraryViewModel>(_container);

            RegisterView<DevelopView, L5DevelopViewModel>(_container);
            // This three-type form pairs the view with the ICropImageViewModel interface and its
            // CropImageViewModel implementation.
            RegisterView<CropImageView, ICropImageViewModel, CropImageViewModel>(_container);
            RegisterView<HorizonView, HorizonViewModel>(_container);

            RegisterView<LoginView, AccountLoginViewModel>(_container);
            RegisterView<LoginViewCN, AccountCNLoginViewModel>(_container);

            RegisterView<ActivationWebView, ActivationViewModel>(_container);
            RegisterView<SubscriptionOverdueView, SubscriptionOverdueViewModel>(_container);
            RegisterView<ChangePasswordView, ChangePasswordNotificationViewModel>(_container);
            RegisterView<LicensesView, ChooseLicenseViewModel>(_container);

            RegisterView<OverlaysView, OverlaysViewModel>(_container);
            RegisterView<MaskingControl, MaskingViewModel>(_container);
            RegisterView<LeftPanelView, LeftPanelViewModel>(_container);
            // The layers pages are pages, not user controls: they get the singletons above.
            ViewModelLocationProvider.Register<LayersView>(() => _container.Resolve<LayersViewModel>());
            // The factory returns the singleton, so the subscription to OverlaysChanged in
            // AddNewLayerViewModel's constructor is made only once, however many times the view is
            // created.
            ViewModelLocationProvider.Register<AddNewLayerView>(() => _container.Resolve<AddNewLayerViewModel>());
            RegisterView<OnboardingView, OnboardingPageViewModel>(_container);

            RegisterView<PluginVersionHomeView, PluginVersionHomeViewModel>(_container);

            RegisterView<UserQualificationView, UserQualificationViewModel>(_container);

            // These page view models have no view binding here; the page getters below return
            // them.
            _container.RegisterSingleton<MembershipViewModel>();
            _container.RegisterSingleton<ReferralViewModel>();

            _container.RegisterSingleton<FeedbackPageViewModel>();
            _container.RegisterSingleton<ShortcutsPageViewModel>();

            _container.RegisterSingleton<ChecklistViewModel>();

            // No lifetime is given, so each GetVideoViewModel call builds a new VideoViewModel.
            _container.RegisterType<VideoViewModel>();
        }

        #region Implemented BaseViewModelsLocator

        /// <summary>
        /// Returns null for every instrument type.
        /// </summary>
        public override IInstrument GetInstrumentViewModel(FilterType instrumentType) => null;
        public override INotifyPropertyChanged GetGalleryViewModel() => _container.Resolve<GalleryViewModel>();

        /// <summary>
        /// The order is base initialisation, then the gallery, then the develop view model (Init
        /// and then RaiseDevelopCreated), then the library. The gallery and library results are
        /// discarded, and those two calls only make sure the singletons are built at startup.
        /// </summary>
        public override void InitViewModels()
        {
            base.InitViewModels();
            GetGalleryViewModel();
            var developViewModel = _container.Resolve<L5DevelopViewModel>();
            developViewModel.Init();
            // Init runs before the develop view model is passed on, so handlers of the raise
            // receive it already initialised.
            RaiseDevelopCreated(developViewModel);
            _container.Resolve<LibraryViewModel>();
        }

        /// <summary>
        /// Erase and clone-stamp getters return the singletons registered in the constructor.
        /// </summary>
        public override INotifyPropertyChanged GetEraseViewModel() => _container.Resolve<L5EraseViewModel>();
        public override INotifyPropertyChanged GetCloneStampViewModel() => _container.Resolve<L5CloneStampViewModel>();
        public override INotifyPropertyChanged GetMembershipPageViewModel() => _container.Resolve<MembershipViewModel>();
        public override INotifyPropertyChanged GetReferralPageViewModel() => _container.Resolve<ReferralViewModel>();
        public override INotifyPropertyChanged GetFeedbackPageViewModel() => _container.Resolve<FeedbackPageViewModel>();
        public override INotifyPropertyChanged GetShortcutsPageViewModel() => _container.Resolve<ShortcutsPageViewModel>();
        public override INotifyPropertyChanged GetOnboardingPageViewModel() =>_container.Resolve<OnboardingPageViewModel>();
        public override INotifyPropertyChanged GetVideoViewModel() => _container.Resolve<VideoViewModel>();

        #endregion Implemented BaseViewModelsLocator
    }
}
