/*
 * Holds the View menu's visibility state for panels and toolbars and turns it into translated
 * "Show …"/"Hide …" header strings. Prism event handlers, subscribed on the UI thread, only update
 * private flags and raise no notifications. The owning view model reads the header properties
 * whenever it refreshes. The all-toolbars flag is a derived value, recomputed when the filmstrip
 * or right-panel visibility changes.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Interfaces.Plugin;
using Prism.Events;
using FenteNo.DAM.Core.Settings;
using static Common.Localizer.Helpers.TranslatorExtension;

namespace FenteNo.DAM.TopMenu.Models
{
	internal class ViewMenuModel
	{
		#region Fields
		private readonly IEventAggregator _eventAggregator;

		private bool _isLibraryVisible;
		private bool _isEditVisible;
		private bool _isInfoVisible;
		
		/// <summary>
		/// Set by the navigation event. It takes part only in the all-toolbars calculation.
		/// </summary>
		private bool _isGalleryMode;
		/// <summary>
		/// Read once, in Init, and not updated afterwards.
		/// </summary>
		private bool _isPluginMode;
		private bool _isClippingVisible = true;
		private bool _isLayersVisible = true;
		private bool _isFilmstripVisible = true;
		private bool _isHistogramVisible;
		private bool _isAllToolbarsVisible = true;
        
        private bool _isRightPanelVisible = true;

        private IPluginHelper _pluginHelper;

        /// <summary>
        /// Each label is translated once, when the model is constructed, and reused for every
        /// header read.
        /// </summary>
        private readonly string _showLibrary = Translate("Show Library");
		private readonly string _hideLibrary = Translate("Hide Library");
        private readonly string _showEdit = Translate("Show Edit");
        private readonly string _hideEdit = Translate("Hide Edit");
        private readonly string _showInfo = Translate("Show Info");
        private readonly string _hideInfo = Translate("Hide Info");
        private readonly string _showLayersPanel = Translate("Show Layers");
		private readonly string _hideLayersPanel = Translate("Hide Layers");
		private readonly string _showHistogramPanel = Translate("Show Histogram");
		private readonly string _hideHistogramPanel = Translate("Hide Histogram");
		private readonly string _showClippingPanel = Translate("Show Clipping");
		private readonly string _hideClippingPanel = Translate("Hide Clipping");
		private readonly string _showFilmstrip = Translate("Show Filmstrip");
		private readonly string _hideFilmstrip = Translate("Hide Filmstrip");
		private readonly string _showAllToolbars = Translate("Show All Toolbars");
		private readonly string _hideAllToolbars = Translate("Hide All Toolbars");
		#endregion

		#region Constructors

		/// <summary>
		/// The plugin helper must be stored before Init runs, because Init reads its IsPluginMode.
		/// Histogram visibility starts from the settings, while the other panel flags use their
		/// field defaults or the values set in Init.
		/// </summary>
		internal ViewMenuModel(IEventAggregator eventAggregator, IDAMSettings damSettings, IPluginHelper pluginHelper)
		{
			_isHistogramVisible = damSettings.IsHistogramVisible;
			_eventAggregator = eventAggregator;
			_pluginHelper = pluginHelper;
			Init();
		}
		#endregion

		#region Internal properties

		/// <summary>
		/// Each header names the action the click would perform. A visible panel shows its "Hide"
		/// text, and a hidden one shows its "Show" text.
		/// </summary>
		internal string ClippingHeader => _isClippingVisible ? _hideClippingPanel : _showClippingPanel;

		internal string HistogramHeader => _isHistogramVisible ? _hideHistogramPanel : _showHistogramPanel;

		internal string LayersHeader => _isLayersVisible ? _hideLayersPanel : _showLayersPanel;

		internal string FilmstripHeader => _isFilmstripVisible ?_hideFilmstrip : _showFilmstrip;

        internal string LibraryHeader => _isLibraryVisible ? _hideLibrary : _showLibrary;

        internal string EditHeader => _isEditVisible ? _hideEdit : _showEdit;

        internal string InfoHeader => _isInfoVisible ? _hideInfo : _showInfo;

        internal string AllToolbarsHeader => _isAllToolbarsVisible ? _hideAllToolbars : _showAllToolbars;
		#endregion

		#region Private members

		private void Init()
		{
			_eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Subscribe(OnLayersVisibilityChangedEvent, ThreadOption.UIThread);
			_eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChangedEvent, ThreadOption.UIThread);
			_eventAggregator.GetEvent<ClippingVisibilityChangedEvent>().Subscribe(OnClippingVisibilityChangedEvent, ThreadOption.UIThread);
			_eventAggregator.GetEvent<FilmStripVisibilityChanged>().Subscribe(OnLeftPanelVisibilityChanged, ThreadOption.UIThread);
			
			_eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Subscribe(OnRightPanelModuleChanged, ThreadOption.UIThread);
			_eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibleChanged, ThreadOption.UIThread);
			_eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleEvent, ThreadOption.UIThread);

            // Library, Edit and Info all start as visible and change only through the right-panel
            // events below.
            _isLibraryVisible = true;
			_isEditVisible = true;
			_isInfoVisible = true;
			_isPluginMode = _pluginHelper.IsPluginMode;
		}

		private void OnNavigationToModuleEvent(NavigationToViewEnum view)
		{
			// This does not recompute the all-toolbars flag. A change of mode takes effect at the
			// next filmstrip or right-panel event.
			_isGalleryMode = view == NavigationToViewEnum.ProjectsView;
		}

		private void OnRightPanelModuleChanged(bool isShow)
		{
			// Library and Edit are made mutually exclusive: isShow true means Edit is visible and
			// Library hidden. Info is left unchanged.
			_isLibraryVisible = !isShow;
			_isEditVisible = isShow;
		}

		private void OnRightPanelVisibleChanged(bool state)
		{
			_isRightPanelVisible = state;
			// Hiding the right panel clears all three flags. Showing it again does not restore
			// them; they wait for the next module event.
			if (!state)
			{
				_isLibraryVisible = false;
				_isEditVisible = false;
				_isInfoVisible = false;
			}
			OnPanelsVisibilityChanged();
		}

		private void OnPanelsVisibilityChanged()
		{
			// In gallery mode the toolbars follow the right panel alone. Otherwise the right panel
			// must be visible and either plugin mode or the filmstrip must be on. Example: outside
			// gallery mode, with plugin mode off, the filmstrip hidden and the right panel shown,
			// the result is false.
			_isAllToolbarsVisible = _isGalleryMode ? _isRightPanelVisible : (_isPluginMode || _isFilmstripVisible) && _isRightPanelVisible ;
		}

		private void OnClippingVisibilityChangedEvent(bool state)
		{
			_isClippingVisible = state;
		}

		private void OnHistogramVisibilityChangedEvent(bool state)
		{
			_isHistogramVisible = state;
		}

		private void OnLayersVisibilityChangedEvent(bool state)
		{
			_isLayersVisible = state;
		}

		private void OnLeftPanelVisibilityChanged(bool state)
		{
			// The filmstrip is one input of the all-toolbars flag, so the flag is recomputed right
			// after it changes.
			_isFilmstripVisible = state;
			OnPanelsVisibilityChanged();
		}

		#endregion
	}
}
