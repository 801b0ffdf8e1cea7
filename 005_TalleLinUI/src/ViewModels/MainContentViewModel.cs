/*
 * Builds the main editing view model on top of BaseMainContentViewModel. The constructor hands the
 * services to the base, keeps the presets tab view model, and subscribes to the layers-visibility
 * event. Each event value decides what the base is told to show in the left panel. That is either
 * null or a single LeftPanelView, created the first time it is needed and kept afterwards.
 */
using Common.Core.Enums;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Helpers;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Models.MainContent;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;
using FenteNo.UI.Interfaces;
using FenteNo.UI.ViewModels;
using FenteNo.UI.ViewModels.BottomPanel;
using FenteNo.UI.ViewModels.MainContent;
using TalleLin.UI.Models;
using TalleLin.UI.ViewModels.RightPanel.Templates;
using TalleLin.UI.Views.LeftPanel;
using System.Timers;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TalleLin.UI.ViewModels
{
    /// <summary>
    /// Main editing view model. It adds the presets tab and the layers panel, which View > Show/Hide
    /// Layers shows and hides, and passes every other service to the base class.
    /// </summary>
    public class MainContentViewModel : BaseMainContentViewModel
    {
        private PresetsTabsViewModel _presetsTabViewModel;
        /// <summary>
        /// Created lazily on the first show and kept, so hiding and showing the layers again reuses
        /// the same view and its state instead of building a new one.
        /// </summary>
        private IView _layersPanelView;

        public PresetsTabsViewModel PresetsTabViewModel { get => _presetsTabViewModel; set => SetProperty(ref _presetsTabViewModel, value); }

        /// <summary>
        /// Most parameters go straight to the base constructor; only presetsTabViewModel and
        /// eventAggregator are also used here.
        /// </summary>
        public MainContentViewModel(L5MainContentModel model, INavigationModel navigationModel,
            FenteNo.UI.ViewModels.BottomPanel.ImageSettingsViewModel imageSettingsViewModel,
            FenteNo.UI.ViewModels.BottomPanel.AdjustmentsProgressViewModel adjustmentsProgressViewModel,
            FenteNo.UI.ViewModels.BottomPanel.BottomToastViewModel bottomToastViewModel,
            FenteNo.UI.ViewModels.BottomPanel.ProcessingStatusViewModel processingStatusViewModel,
            Common.Infrastructure.Interfaces.ViewModels.ITopToolbarViewModel topToolbarViewModel,
            IRightPanelNavigationModel rightPanelNavigationModel, PresetsTabsViewModel presetsTabViewModel, IOnboardingService onboardingService, IPluginManager pluginManager, IWindowHelper windowHelper, IEventAggregator eventAggregator, EvderiaAPIHelper evderiaAPIHelper, IInstallerSettings installerSettings, IImageComposerStorage imageComposerStorage, DAMStorage storage, ProjectsStorage projectsStorage, IDAMSettings damSettings, IApplicationInfo applicationInfo, IChecklistService checklistService)
            : base(model, navigationModel, topToolbarViewModel, imageSettingsViewModel, adjustmentsProgressViewModel, bottomToastViewModel, processingStatusViewModel, rightPanelNavigationModel, onboardingService, pluginManager, windowHelper, eventAggregator, evderiaAPIHelper, installerSettings, imageComposerStorage, storage, projectsStorage, damSettings, applicationInfo, checklistService)
        {
            _presetsTabViewModel = presetsTabViewModel;

            // The layers panel starts shown, as the panels' visibility manager and the View menu
            // have it.
            eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Subscribe(OnLayersVisibilityChanged, ThreadOption.UIThread);
            // Called directly once, since Prism events are not replayed to new subscribers; this
            // builds the layers view now and hands it to the base.
            OnLayersVisibilityChanged(true);
        }

        /// <summary>
        /// Runs on the UI thread, as subscribed, so a publisher on another thread can still cause a
        /// WPF view to be created here. Example: false passes null to the base; a later true passes
        /// the LeftPanelView built on the first true, not a new one.
        /// </summary>
        private void OnLayersVisibilityChanged(bool isVisible)
        {
            OnLeftPanelCurrentViewChanged(isVisible ? _layersPanelView ??= new LeftPanelView() : null);
        }
    }
}
