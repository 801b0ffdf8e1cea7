using Prism.Events;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Coordinators;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Services;
using Common.Models;
using Unity;
using System.ComponentModel;
using System.Windows;
using Common.Core.Interfaces.Help;
using Common.Core.Interfaces.ImageView;
using Common.Crop.ViewModels;
using Common.Crop.Views;
using Common.ExifToolKit;
using Common.HorizonControl.ViewModels;
using Common.HorizonControl.Views;
using Common.SmartObjectBrush.Interfaces;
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
using TalleLin.UI.Views.RightPanel;
using TalleLin.UI.Views.RightPanel.Masking;
using TalleLin.UI.Views.UserQualification;
using FenteNo.DAM.Gallery.ViewModels;
using FenteNo.DAM.Gallery.Views;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.DAM.Infrastructure.ViewModels.Menu;
using FenteNo.UI.ViewModels.Account;
using FenteNo.UI.ViewModels.Plugin;
using FenteNo.UI.ViewModels.Trial;
using FenteNo.UI.ViewModels.Video;
using FenteNo.UI.ViewModels.WebInfo;
using FenteNo.UI.ViewModels.WebView;
using FenteNo.UI.Views;
using FenteNo.UI.Views.Account;
using FenteNo.UI.Views.Dialogs;
using FenteNo.UI.Views.Plugin;
using FenteNo.UI.Views.Trial;
using FenteNo.UI.Views.Video;
using FenteNo.UI.Views.WebInfo;
using FenteNo.UI.Views.WebView;
using Common.Infrastructure.ImageProcessing;
using Common.CameraRawOptions;
using Common.Checklist.Services;
using Common.Core.Constants;
using Common.DngConverter;
using Common.Erase.ViewModels;
using Common.Erase.Views;
using Common.Filters.ViewModels.Profiles;
using Common.Filters.ViewModels.TemperatureProfiles;
using Common.ImageProcessing.ImageEngines;
using Common.ImageProcessing.MiplInstruments;
using Common.Infrastructure.Configuration.DataProviders;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Serialization.Decoders;
using Common.Infrastructure.Serialization.Models;
using Common.Infrastructure.Serialization.Parsers;
using Common.Luminosity.ViewModels;
using Common.Luminosity.Views;
using Common.Native;
using Common.RadialGradient.ViewModels;
using Common.RadialGradient.Views;
using Common.Redeye.ViewModels;
using Common.Redeye.Views;
using Common.Spothealing.ViewModels;
using Common.Spothealing.Views;
using Common.Upscale.ViewModels;
using Common.Upscale.Views;
using Common.Server.Configuration.Services;
using Common.WatermarkMvc.Models;
using Common.WatermarkMvc.ViewModels;
using Common.WatermarkMvc.Views;
using Microsoft.WindowsAPICodePack.Dialogs;
using Prism.Commands;
using FenteNo.DAM.Core.ViewModels.Menu;
using FenteNo.DAM.Gallery.Factories.Menu;
using FenteNo.DAM.Gallery.Factories.Projects;
using FenteNo.DAM.TopMenu.ViewModels.Bulk;
using FenteNo.DAM.TopMenu.ViewModels.Projects;
using FenteNo.DAM.TopMenu.Views.Bulk;
using FenteNo.DAM.TopMenu.Views.Projects;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.Manager;
using FenteNo.Instruments.ViewModels.AutoCorrection;
using FenteNo.Instruments.ViewModels.Drag;
using FenteNo.Instruments.ViewModels.FacesAutosmile;
using FenteNo.Instruments.ViewModels.Portrait;
using FenteNo.Instruments.ViewModels.Portrait.Controls;
using FenteNo.Instruments.ViewModels.Presets;
using FenteNo.Instruments.Views.AutoCorrection;
using FenteNo.Instruments.Views.Drag;
using FenteNo.Instruments.Views.FacesAutosmile;
using FenteNo.Instruments.Views.Portrait;
using FenteNo.Instruments.Views.Portrait.Controls;
using FenteNo.Instruments.Views.Presets;
using SWPhotoEditor.Linear.ViewModels;
using SWPhotoEditorAI.Core.Oauth.Models;
using SWPhotoEditorAI.Core.Oauth.Providers;
using SWPhotoEditorAI.Core.Oauth.Services;
using Common.ImageProcessing.ImageEngines.Interfaces.Controls.Instruments;
using Common.ImageProcessing.ImageEngines.Interfaces.Instruments.Luminosity;
using Common.ImageProcessing.ImageEngines.Interfaces.Instruments.Redeye;
using Common.ImageProcessing.ImageEngines.Interfaces.Instruments.SpotHealing;
using Common.ImageProcessing.ImageEngines.Interfaces.Instruments.Upscale;
using Common.Infrastructure.ApplicationEnvironment.Launch;
using Common.Infrastructure.Configuration;
using Common.Infrastructure.Configuration.Interfaces;
using Common.Infrastructure.Enums.Delegates;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Events;
using Common.Infrastructure.Events.Events.Images;
using Common.Infrastructure.Events.Events.Projects;
using Common.Infrastructure.Events.Events.SelectionModes;
using Common.Infrastructure.Events.EventStorage;
using Common.Infrastructure.Events.EventStorage.EssentialEvents;
using Common.Infrastructure.Events.EventStorage.ImageModified;
using Common.Infrastructure.Events.EventStorage.Modes;
using Common.Infrastructure.Events.EventStorage.Projects;
using Common.Infrastructure.Events.EventStorage.WebEvents;
using Common.Infrastructure.Events.EventTokens;
using Common.Infrastructure.Events.EventTokens.EssentialEvents;
using Common.Infrastructure.Events.EventTokens.Gallery;
using Common.Infrastructure.Events.EventTokens.ImageModified;
using Common.Infrastructure.Events.EventTokens.Projects;
using Common.Infrastructure.Events.EventTokens.Tabs;
using Common.Infrastructure.Events.EventTokens.WebEvents;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Exceptions;
using Common.Models.Instruments;
using Common.Models.Instruments.Settings;
using Common.MVVM.ViewModelBase;
using Common.UI;
using Common.UI.Interfaces.MenuItems;
using Common.UI.Interfaces.Views;
using Common.WebBrowser;
using Common.WebBrowser.Handlers;
using Common.WebView.Clients;
using Common.WebView.Helpers;
using FenteNo.DAM.Core.ViewModels;
using FenteNo.DAM.Gallery.Factories;
using FenteNo.DAM.Gallery.Factories.General;
using FenteNo.DAM.Gallery.Factories.Images;
using FenteNo.DAM.Gallery.Factories.MediaElements;
using FenteNo.DAM.Library;
using FenteNo.DAM.Library.Services;
using FenteNo.DAM.Library.Services.LibraryFolders;
using FenteNo.DAM.TopMenu.ViewModels.SortFilter;
using FenteNo.DAM.TopMenu.ViewModels.Tags;
using FenteNo.DAM.TopMenu.Views.SortFilter;
using FenteNo.DAM.TopMenu.Views.Tags;
using FenteNo.Filters.ViewModels.Base.Categories;
using FenteNo.Filters.ViewModels.Editor.Microcontrasty;
using FenteNo.Filters.ViewModels.Editor.PortraitBeauty;
using FenteNo.Filters.ViewModels.Editor.PortraitBeauty.AutoCorrection;
using FenteNo.Filters.ViewModels.Editor.PortraitBeauty.AutSmiling;
using FenteNo.Filters.ViewModels.Examples;
using FenteNo.Filters.ViewModels.Frames;
using FenteNo.Filters.ViewModels.Intents;
using FenteNo.Filters.ViewModels.Presets;
using FenteNo.Filters.ViewModels.Vignette;
using FenteNo.Filters.Views.Editor.Microcontrasty;
using FenteNo.Filters.Views.Editor.PortraitBeauty;
using FenteNo.Filters.Views.Editor.PortraitBeauty.AutoCorrection;
using FenteNo.Filters.Views.Editor.PortraitBeauty.AutSmiling;
using FenteNo.Filters.Views.Examples;
using FenteNo.Filters.Views.Frames;
using FenteNo.Filters.Views.Intents;
using FenteNo.Filters.Views.Presets;
using FenteNo.Filters.Views.Vignette;
using SWPhotoEditor.Properties;
using FenteNo.TopBar.Factories;
using FenteNo.TopBar.ViewModels;
using SWPhotoEditorAI.Core;
using SWPhotoEditorAI.Core.Browser.Services;
using SWPhotoEditorAI.Core.Filters;
using SWPhotoEditorAI.Core.Scripts;
using SWPhotoEditorAI.Core.Services;
using BravoRix.MainContent;
using FenteNo.RightPanel.ViewModels.Filters;
using FenteNo.RightPanel.Views.Filters;
using Common.Erase;
using Common.Files.Core.Folders;
using Common.HistogramWrapper.Histogram.Base;
using Common.HistogramWrapper.Histogram.Histograms;
using Common.Infrastructure.ApplicationEnvironment.ApplicationCore;
using Common.Infrastructure.Coordinators.Authorization;
using Common.Infrastructure.Core;
using Common.Infrastructure.Core.Exif;
using Common.Infrastructure.Extensions.CommonTypesExtensions;
using Common.Infrastructure.ImageProcessing.Interfaces;
using Common.Infrastructure.ImageProcessing.Layers.Commands;
using Common.Infrastructure.Interfaces.Operations;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Models.Enums;
using Common.Infrastructure.OperationManager;
using Common.Infrastructure.Patterns.Adapter;
using Common.Infrastructure.Serialization.EffectReceiptHandler;
using Common.Localizer.Helpers;
using Common.Luminosity;
using Common.Models.Base.Instruments.FilterModels;
using Common.Models.Stream;
using Common.RadialGradient;
using Common.Redeye;
using Common.Spothealing;
using Common.Transformation;
using Common.Upscale;
using Common.Web;
using FenteNo.DAM.Core.Folders;
using FenteNo.DAM.Core.ViewModels.Statuses;
using FenteNo.DAM.History.Manager;
using FenteNo.DAM.MultiSmile.ViewModels.Base;
using Common.Editor.ViewModels;
using Common.Editor.Views;
using Common.Editor2.ViewModels;
using Common.Editor2.Views;
using Common.HorizonControl;
using Common.ImageProcessing.ImageEngines.Instruments;
using Common.ImageProcessing.ImageEngines.Interfaces.Instruments.Linear;
using Common.ImageProcessing.ImageEngines.Interfaces.Instruments.Linear.Base;
using Common.Infrastructure.ApplicationEnvironment.Launch.Interfaces;
using Common.Infrastructure.AuthManager.Models;
using Common.Infrastructure.Events.EventStorage.History;
using Common.Infrastructure.Events.EventStorage.Modes.SelectionModes;
using Common.Infrastructure.OperationManager.Services.ObjectManager;
using Common.Infrastructure.OperationManager.Services.ObjectManager.Services.ImageComposers;
using Common.Infrastructure.OperationManager.Services.ObjectManager.Services.Images.Managers;
using Common.Infrastructure.OperationManager.Services.ObjectManager.Services.Orientation;
using Common.Infrastructure.OperationManager.Services.ObjectManager.Services.UndoRedo;
using Common.Infrastructure.OperationManager.Services.ObjectManager.Stream.Base;
using Common.Settings;
using Common.SmartObjectBrush;
using Common.SmartObjectBrush.Settings;
using Common.UI.DataModels;
using Common.UI.DataModels.CommonMenu.MenuItems;
using Common.UI.Managers;
using Common.UI.ViewModels;
using FenteNo.DAM.TopMenu.BulkProcessing;
using FenteNo.Filters.ViewModels.Base.Tabs;
using FenteNo.Filters.ViewModels.Editor2;
using FenteNo.Filters.ViewModels.Editor2.Aging;
using FenteNo.Filters.ViewModels.Editor2.ColorEffect;
using FenteNo.Filters.ViewModels.Editor2.Contrast;
using FenteNo.Filters.ViewModels.Editor2.Crop;
using FenteNo.Filters.ViewModels.Editor2.Drama;
using FenteNo.Filters.ViewModels.Editor2.Exposure;
using FenteNo.Filters.ViewModels.Editor2.Horizontality;
using FenteNo.Filters.ViewModels.Editor2.InstagramFilter;
using FenteNo.Filters.ViewModels.Editor2.PhasesTone;
using FenteNo.Filters.ViewModels.Editor2.Sharpness;
using FenteNo.Filters.ViewModels.Editor2.SplitTone;
using FenteNo.Filters.ViewModels.Editor2.Structure;
using FenteNo.Filters.ViewModels.Editor2.Temperature;
using FenteNo.Filters.ViewModels.Editor2.Tone;
using FenteNo.Filters.ViewModels.Editor2.Vibrance;
using FenteNo.Filters.Views.Editor;
using FenteNo.Filters.Views.Editor2.Crop;
using FenteNo.Filters.Views.Editor2.InstagramFilter;
using SWPhotoEditor.Masking.Core.ViewModels;
using SWPhotoEditor.Masking.Core.Views;
using SWPhotoEditor.Modes.ViewModels.Erase;
using FenteNo.RightPanel.ViewModels.Gallery;
using FenteNo.RightPanel.ViewModels.Gallery.Factory;
using Common.SmartObjectBrush.Brushes;
using Common.SmartObjectBrush.Factories;
using Common.SmartObjectBrush.Serialization;
using Common.WebUpload.Models.Base;
using CyraTo;
using FenteNo.Filters.Editors;
using FenteNo.Filters.ViewModels.Base.Categories.Factories;
using FenteNo.Filters.ViewModels.Base.Scenes;
using FenteNo.Filters.ViewModels.Base.Thumbnails;
using FenteNo.Filters.ViewModels.Colorize;
using FenteNo.Filters.ViewModels.Editor2.FilterGroups;
using FenteNo.Filters.ViewModels.Editor2.ShadowHighlights;
using FenteNo.Filters.ViewModels.Editors;
using FenteNo.Filters.ViewModels.Watermarks;
using FenteNo.Filters.Views.Editor2.ShadowHighlights;
using FenteNo.Filters.Views.Editors;
using FenteNo.Filters.Views.Watermarks;
using SWPhotoEditor.Fx.ViewModels;
using FenteNo.Instruments.Helpers;
using FenteNo.Instruments.ViewModels;
using FenteNo.Instruments.ViewModels.AutoCorrection.AutoCorrect;
using FenteNo.Instruments.ViewModels.Drag.Enum;
using FenteNo.Instruments.ViewModels.Luminance;
using SWPhotoEditor.LabelsUI;
using SWPhotoEditor.LeftPanel.ViewModels.Crop;
using SWPhotoEditor.LeftPanel.Work.Views;
using SWPhotoEditor.ObjectManagement.Services;
using SWPhotoEditor.Segmentor.Core.Configuration;
using SWPhotoEditor.Segmentor.Core.Providers;
using SWPhotoEditor.Segmentor.Server.Configuration;
using SWPhotoEditor.Styles.Controls;
using FenteNo.UI.Models;
using FenteNo.UI.Models.Trial;
using FenteNo.UI.Navigation;
using FenteNo.UI.Theming;
using FenteNo.UI.ViewModels.Base.Model;
using FenteNo.UI.ViewModels.LoadFromCamera;
using FenteNo.UI.Views.LoadFromCamera;
using FenteNo.WebView;

namespace TalleLin.UI.ViewModels.Locators
{
    /// <summary>
    /// Registers the editor's screens and view-models in the Unity container and hands them out
    /// through the base locator's overrides. All registrations happen in the constructor, so they
    /// are in place before InitViewModels resolves anything.
    /// </summary>
    public class L5ViewModelsLocator : BaseViewModelsLocator
    {
        private readonly IUnityContainer _container;

        public L5ViewModelsLocator(IUnityContainer container) : base(container)
        {
            // The container is checked for null before anything is registered, because every
            // registration and resolve below goes through it.
            _container = container.OrThrowIfNull(nameof(container));

            // Registered as singletons, so each Resolve call returns the same instance for the
            // container's lifetime. State kept in these view-models outlives navigation between
            // screens.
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

            // The develop screen's view-model is L5DevelopViewModel. InitViewModels resolves that
            // same type, initialises it and announces it.
            RegisterView<DevelopView, L5DevelopViewModel>(_container);
            // This overload takes three type arguments, so the view is paired with the
            // ICropImageViewModel interface and CropImageViewModel as its implementation, rather
            // than with a concrete type alone.
            RegisterView<CropImageView, ICropImageViewModel, CropImageViewModel>(_container);
            RegisterView<HorizonView, HorizonViewModel>(_container);

            // There are two login views, each with its own view-model. This locator does not
            // choose between them.
            RegisterView<LoginView, AccountLoginViewModel>(_container);
            RegisterView<LoginViewCN, AccountCNLoginViewModel>(_container);

            RegisterView<ActivationWebView, ActivationViewModel>(_container);
            RegisterView<SubscriptionOverdueView, SubscriptionOverdueViewModel>(_container);
            RegisterView<ChangePasswordView, ChangePasswordNotificationViewModel>(_container);
            RegisterView<LicensesView, ChooseLicenseViewModel>(_container);

            RegisterView<OverlaysView, OverlaysViewModel>(_container);
            RegisterView<MaskingControl, MaskingViewModel>(_container);
            RegisterView<LeftPanelView, LeftPanelViewModel>(_container);
            RegisterView<OnboardingView, OnboardingPageViewModel>(_container);

            RegisterView<PluginVersionHomeView, PluginVersionHomeViewModel>(_container);

            RegisterView<UserQualificationView, UserQualificationViewModel>(_container);

            // These page view-models are singletons too, so a page opened again shows the same
            // instance and its state.
            _container.RegisterSingleton<MembershipViewModel>();
            _container.RegisterSingleton<ReferralViewModel>();

            _container.RegisterSingleton<FeedbackPageViewModel>();
            _container.RegisterSingleton<ShortcutsPageViewModel>();

            _container.RegisterSingleton<ChecklistViewModel>();

            // RegisterType without a lifetime manager uses Unity's default transient lifetime.
            // GetVideoViewModel therefore gets a new VideoViewModel on every call, unlike the
            // singletons above.
            _container.RegisterType<VideoViewModel>();
        }

        #region Implemented BaseViewModelsLocator

        /// <summary>
        /// This locator never supplies instrument view-models: the method returns null for every
        /// FilterType.
        /// </summary>
        public override IInstrument GetInstrumentViewModel(FilterType instrumentType) => null;
        /// <summary>
        /// GalleryViewModel is a singleton, so this always returns the same instance.
        /// </summary>
        public override INotifyPropertyChanged GetGalleryViewModel() => _container.Resolve<GalleryViewModel>();

        /// <summary>
        /// Order matters here. The base initialisation runs first. The gallery is created next. The
        /// develop view-model is initialised before RaiseDevelopCreated, so listeners receive an
        /// object that is ready to use. The library is created last.
        /// </summary>
        public override void InitViewModels()
        {
            base.InitViewModels();
            // The return value is discarded. The call is there to create the gallery singleton
            // now, at start-up, rather than on first use.
            GetGalleryViewModel();
            var developViewModel = _container.Resolve<L5DevelopViewModel>();
            developViewModel.Init();
            // This is raised only after Init has completed on the same instance.
            RaiseDevelopCreated(developViewModel);
            // The result is discarded. Resolving here creates the LibraryViewModel singleton at
            // start-up.
            _container.Resolve<LibraryViewModel>();
        }

        public override INotifyPropertyChanged GetEraseViewModel() => _container.Resolve<L5EraseViewModel>();
        /// <summary>
        /// The erase and clone-stamp view-models are registered as singletons, so repeated calls
        /// return the same instance.
        /// </summary>
        public override INotifyPropertyChanged GetCloneStampViewModel() => _container.Resolve<L5CloneStampViewModel>();
        public override INotifyPropertyChanged GetMembershipPageViewModel() => _container.Resolve<MembershipViewModel>();
        public override INotifyPropertyChanged GetReferralPageViewModel() => _container.Resolve<ReferralViewModel>();
        public override INotifyPropertyChanged GetFeedbackPageViewModel() => _container.Resolve<FeedbackPageViewModel>();
        public override INotifyPropertyChanged GetShortcutsPageViewModel() => _container.Resolve<ShortcutsPageViewModel>();
        public override INotifyPropertyChanged GetOnboardingPageViewModel() =>_container.Resolve<OnboardingPageViewModel>();
        /// <summary>
        /// VideoViewModel is transient, so each call returns a new instance.
        /// </summary>
        public override INotifyPropertyChanged GetVideoViewModel() => _container.Resolve<VideoViewModel>();

        #endregion Implemented BaseViewModelsLocator
    }
}
