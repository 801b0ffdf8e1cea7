/*
 * Hub tab of the masking panel. Its commands open the brush, linear gradient, radial gradient and
 * luminosity tabs, each view model built on first use and reused afterwards. Opening a tab records
 * it as the detail tab, begins a drawing on the current layer, starts a masking session in the
 * brush history manager and hands the tab to the masking tab navigator. Returning here finishes
 * that session and, unless the Erase module is current, switches the navigation manager to the
 * AllMasks module. GetModeName reports the description of the last tab opened.
 */
using Common.Brush.ViewModels;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.LinearGradient.ViewModels;
using Common.RadialGradient.ViewModels;
using Prism.Commands;
using Prism.Events;
using TalleLin.UI.ViewModels.LeftPanel.Layers;
using System.Windows.Input;
using Common.Core.Interfaces;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs
{
    public class AllMasksTabViewModel : BaseMaskingTabContent
    {

        /// <summary>
        /// Navigate passes the detail tab here, and whoever subscribes to its Navigated event shows
        /// it.
        /// </summary>
        private readonly MaskingTabNavigator _tabNavigator;

        private readonly INavigationManager _navigationManager;

        private readonly PaintBrushSettingsViewModel _brushSettingsViewModel;

        private readonly RadialSettingsViewModel _radialSettingsViewModel;

        private readonly LinearGradientSettingsViewModel _linearGradientSettingsViewModel;

        private readonly IImageComposerStorage _composerStorage;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICurrentInstrumentStorage _instrumentStorage;
        private readonly IBrushHistoryManager _brushHistoryManager;

        private DelegateCommand _showBrushCommand;
        private DelegateCommand _showLinearGradientCommand;
        private DelegateCommand _showRadialGradientCommand;
        private DelegateCommand _showLuminosityCommand;

        /// <summary>
        /// The last tab opened, replaced by each Show call and read by GetModeName; it stays null
        /// until the first one.
        /// </summary>
        private BaseMaskingTabContent _details;
        /// <summary>
        /// Each of these stays null until its Show method first runs, then is reused, so its
        /// settings carry over between visits.
        /// </summary>
        private BrushTabViewModel _brushTabViewModel;
        private LinearGradientTabViewModel _linearTabViewModel;
        private RadialGradientTabViewModel _radialTabViewModel;
        private LuminosityTabViewModel? _luminosityTabViewModel;
        private LayersViewModel? _layersViewModel;

        /// <summary>
        /// Gets or sets the layers view model.
        /// </summary>
        /// <value>
        /// The layers view model.
        /// </value>
        public LayersViewModel? LayersViewModel
        {
            get { return _layersViewModel; }
            set { SetProperty(ref _layersViewModel, value); }
        }

        /// <summary>
        /// Created on first read and cached in its field. The brush, linear and radial commands
        /// pass no doSubtract, so they open their tab in draw mode.
        /// </summary>
        public ICommand ShowBrushCommand => _showBrushCommand ?? (_showBrushCommand = new DelegateCommand(ShowBrushCommandExecute));

        public ICommand ShowLinearGradientCommand => _showLinearGradientCommand ?? (_showLinearGradientCommand = new DelegateCommand(ShowLinearGradientCommandExecute));

        public ICommand ShowRadialGradientCommand => _showRadialGradientCommand ?? (_showRadialGradientCommand = new DelegateCommand(ShowRadialGradientCommandExecute));

        public ICommand ShowLuminosityCommand => _showLuminosityCommand ?? (_showLuminosityCommand = new DelegateCommand(ShowLuminosityCommandExecute));

        public AllMasksTabViewModel(MaskingTabNavigator tabNavigator,
                                    PaintBrushSettingsViewModel brushSettingsViewModel,
                                    RadialSettingsViewModel radialSettingsViewModel,
                                    LinearGradientSettingsViewModel linearGradientSettingsViewModel,
                                    INavigationManager navigationManager,
                                    IImageComposerStorage composerStorage,
                                    IEventAggregator eventAggregator,
                                    ICurrentInstrumentStorage instrumentStorage,
                                    IBrushHistoryManager brushHistoryManager,
                                    LayersViewModel layersViewModel)
        : base(MaskingType.All, navigationManager, composerStorage, instrumentStorage)
        {
            _tabNavigator = tabNavigator;
            _navigationManager = navigationManager;
            _brushSettingsViewModel = brushSettingsViewModel;
            _radialSettingsViewModel = radialSettingsViewModel;
            _linearGradientSettingsViewModel = linearGradientSettingsViewModel;
            _composerStorage = composerStorage;
            LayersViewModel = layersViewModel;
            _eventAggregator = eventAggregator;
            _instrumentStorage = instrumentStorage;
            _brushHistoryManager = brushHistoryManager;
        }

        /// <summary>
        /// This override doesn't call the base, so here the masking type isn't written to the brush
        /// settings and mask display isn't changed.
        /// </summary>
        public override void OnNavigateTo()
        {
            // Back on this page, the mask tab's session is over: a later discard restores nothing.
            _brushHistoryManager.FinishMasking();
            // While Erase is current the module is left as it is.
            if (!_navigationManager.IsCurrentModule(NavigationToViewEnum.Erase))
            {
                _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.AllMasks);
            }
        }

        public void ShowBrush(bool doSubtract = false)
        {
            _details = _brushTabViewModel ?? (_brushTabViewModel = new BrushTabViewModel(_brushSettingsViewModel, _navigationManager, _composerStorage, _instrumentStorage));
            // The brush tab's mode is set before navigating, by running its paint settings' erase
            // or draw command; the step is skipped if the settings or the command is null.
            if (doSubtract)
            {
                _brushTabViewModel.PaintSettingsViewModel?.EraseModeCommand?.Execute();
            }
            else
            {
                _brushTabViewModel.PaintSettingsViewModel?.DrawModeCommand?.Execute();
            }
            Navigate();
        }

        public void ShowLinearGradient(bool doSubtract = false)
        {
            _details = _linearTabViewModel ?? (_linearTabViewModel = new LinearGradientTabViewModel(_linearGradientSettingsViewModel, _navigationManager, _composerStorage, _instrumentStorage));

            Navigate();

            // The gradient tabs receive their subtract flag only after Navigate has begun the
            // drawing and shown the tab.
            _linearGradientSettingsViewModel?.SetDoSubtract(doSubtract);
        }

        public void ShowRadialGradient(bool doSubtract = false)
        {
            _details = _radialTabViewModel ?? (_radialTabViewModel = new RadialGradientTabViewModel(_radialSettingsViewModel, _navigationManager, _composerStorage, _instrumentStorage));

            Navigate();

            _radialSettingsViewModel?.SetDoSubtract(doSubtract);
        }

        public void ShowLuminosityCommandExecute()
        {
            // Luminosity has no subtract choice, and its view model is passed through
            // IOContainer.WithDependencies instead of receiving a settings view model.
            _details = _luminosityTabViewModel ?? (_luminosityTabViewModel = IOContainer.WithDependencies(new LuminosityTabViewModel(_navigationManager, _eventAggregator, _composerStorage, _instrumentStorage, _brushHistoryManager)));
            
            Navigate();
        }

        public string GetModeName()
        {
            // Empty string until a tab has been opened; after that, the description of the last
            // opened tab's type.
            return _details?.Type.GetDescription() ?? string.Empty;
        }

        private void ShowBrushCommandExecute()
        {
            ShowBrush();
        }

        private void ShowLinearGradientCommandExecute()
        {
            ShowLinearGradient();
        }

        private void ShowRadialGradientCommandExecute()
        {
            ShowRadialGradient();
        }

        /// <summary>
        /// The tab opens on the current layer: a drawing begins on it, which the tab's masks are
        /// made on and which ends as the tab is left, and its mask is kept for a discard.
        /// </summary>
        private void Navigate()
        {
            var composer = _composerStorage.CurrentImageComposer;
            // With no composer or no current layer, neither the drawing nor the masking session
            // begins, but the tab is still shown.
            if (composer?.CurrentLayer != null)
            {
                composer.BeginDrawingForLayer(composer.CurrentLayer.Id);
                // Starts the masking session that this tab's OnNavigateTo finishes on return; it
                // runs after BeginDrawingForLayer.
                _brushHistoryManager.StartMasking(composer);
            }

            _tabNavigator.Navigate(_details);
        }
    }
}
