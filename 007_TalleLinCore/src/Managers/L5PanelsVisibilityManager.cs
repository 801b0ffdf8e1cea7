/*
 * Extends the DAM panel visibility manager with a histogram panel toggle that is kept in the
 * settings across restarts. The constructor wires the base class's histogram command to a toggle
 * action and a can-execute check, then loads the stored flag. Each toggle flips the flag, writes
 * it back to the settings and publishes it, and navigating to a module publishes it again. All
 * publishing goes through one gate that remembers the last value sent and skips repeats, so
 * subscribers only see changes.
 */
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Core.Interfaces;
using Common.Core.Models.History;
using Common.Settings;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Containers;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Web.Licensing;

namespace TalleLin.Core.Managers
{
    /// <summary>
    /// Panels visibility manager.
    /// </summary>
    public class L5PanelsVisibilityManager : DAMPanelsVisibilityManager, IDAMPanelsVisibilityManager
    {
        private readonly IDAMSettings _settings;
        private readonly DAMStorage _storage;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        /// <summary>
        /// _isHistogramVisible is the user's chosen state and is persisted;
        /// _isHistogramVisibleCurrentValue is the last value published and starts at false.
        /// </summary>
        private bool _isHistogramVisible;
        private bool _isHistogramVisibleCurrentValue;

        public L5PanelsVisibilityManager(DAMStorage storage,
            ICommonSettings commonSettings,
            IDAMSettings damSettings,
            IPanelsVisibilitySettings panelsVisibilitySettings,
            INavigationManager navigationManager,
            IEventAggregator eventAggregator,
            IRightPanelNavigationModel rightPanelNavigationModel,
            IDAMSettings settings,
            IPluginHelper pluginHelper,
            IRenderManager renderManager,
            ICompareSettingsViewModel compareSettingsViewModel,
            IImageOperationManager imageOperationManager,
            ILicenseChecker licenseChecker,
            DAMContainer container,
            DAMLoader damLoader)
            : base(
                storage,
                commonSettings,
                panelsVisibilitySettings,
                navigationManager,
                eventAggregator,
                rightPanelNavigationModel,
                pluginHelper,
                renderManager,
                compareSettingsViewModel,
                imageOperationManager,
                licenseChecker,
                container,
                damLoader
                )
        {
            _settings = settings;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _storage = storage;

            // Replaces the base command's action and can-execute delegates, so the histogram
            // command runs this class's logic.
            _panelsVisibilityCommands.HistogramPanelVisibilityChange.ActionExecute = HistogramVisibilityChange;
            _panelsVisibilityCommands.HistogramPanelVisibilityChange.FunctionCanExecute = HistogramVisibilityChangeCanExecute;

            LoadHistogramVisible();
        }

        private void HistogramVisibilityChange()
        {
            _isHistogramVisible = !_isHistogramVisible;
            SaveHistogramVisible();
            RaiseHistogramVisibility(_isHistogramVisible);
        }

        private void LoadHistogramVisible()
        {
            _isHistogramVisible = _settings.IsHistogramVisible;
        }

        /// <summary>
        /// Calls the base first, then republishes the stored state; the gate in
        /// RaiseHistogramVisibility makes this do nothing when the value has not changed.
        /// </summary>
        public override void OnNavigateToModule(NavigationToViewEnum view)
        {
            base.OnNavigateToModule(view);

            RaiseHistogramVisibility(_isHistogramVisible);
        }

        private void SaveHistogramVisible()
        {
            _settings.IsHistogramVisible = _isHistogramVisible;
        }

        /// <summary>
        /// The toggle is enabled only outside the animation and player views, while the right panel
        /// is shown and a selected model that is not a video exists. A null storage or no selection
        /// gives null == false, which is false, so the command is disabled.
        /// </summary>
        private bool HistogramVisibilityChangeCanExecute()
        {
            return _currentModule != NavigationToViewEnum.AnimationView
                   && _currentModule != NavigationToViewEnum.PlayerView
                   && _rightPanelNavigationModel.IsRightPanelVisible()
                   && _storage?.SelectedModel?.IsVideo == false;
        }

        /// <summary>
        /// The remembered value starts as false, so a stored false is never published by itself. A
        /// stored true is published on the first navigation.
        /// </summary>
        private void RaiseHistogramVisibility(bool isHistogramVisible)
        {
            if (_isHistogramVisibleCurrentValue != isHistogramVisible)
            {
                _isHistogramVisibleCurrentValue = isHistogramVisible;
                _eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Publish(isHistogramVisible);
            }
        }
    }
}
