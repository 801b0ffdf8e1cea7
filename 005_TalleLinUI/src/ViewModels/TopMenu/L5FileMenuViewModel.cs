/*
 * Extends the base file menu view model with a lite-version flag, a New Album header that follows
 * gallery multi-selection, a command that loads external presets, and purchase visibility tied to
 * trial state. The constructor subscribes to license-checker and gallery mediator events, and
 * their handlers store the new values through SetProperty.
 */
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Localizer.Helpers;
using Common.MVVM.Commands;
using Common.Web.Helpers;
using Common.Web.Licensing;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.TopMenu.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;
using FenteNo.DAM.Core.Mediators;
using Common.Infrastructure.Common.Errors;
using Common.Infrastructure.Logics.Special;	

namespace TalleLin.UI.ViewModels.TopMenu
{
	internal class L5FileMenuViewModel : FileMenuViewModel
	{
		private readonly IExternalPresetsLoader _externalPresetsLoader;
		private readonly ILicenseChecker _licenseChecker;
		ICommand _loadExternalPresetsCommand;
		private string _createNewAlbumHeader;
		private bool _isLiteVersion;
		private readonly string defaultAlbumButtonHeader = "New Album...".Translate();
		private readonly string albumButtonWithSelectionHeader = "New Album with Selection ({0})".Translate();

		public string CreateNewAlbumHeader
		{
			get => _createNewAlbumHeader;
			set => SetProperty(ref _createNewAlbumHeader, value);
		}

		public bool IsLiteVersion
		{
			get => _isLiteVersion;
			set => SetProperty(ref _isLiteVersion, value);
		}

		/// <summary>
		/// The command is created on first access and reused afterwards; failures of the async load
		/// go to the handler from ErrorHandlersFactory.GetLogErrorHandler.
		/// </summary>
		public ICommand LoadExternalPresetsCommand => _loadExternalPresetsCommand ?? (_loadExternalPresetsCommand = new AsyncCommand(OnLoadExternalPresetsAsync, ErrorHandlersFactory.GetLogErrorHandler()));

		public L5FileMenuViewModel(IExternalPresetsLoader externalPresetsLoader, IEventMediatorContainer eventMediatorContainer,
				ILicenseChecker licenseChecker, ProjectsStorage projectsStorage)
				: base(projectsStorage)
		{
			_externalPresetsLoader = externalPresetsLoader;
			_licenseChecker = licenseChecker;

			_licenseChecker.IsLiteVersionChanged += OnIsLiteVersionChanged;

			// If the container or the gallery group is null, nothing is subscribed and the header
			// keeps its initial null value.
			eventMediatorContainer?.GetEvents<GalleryEventsGroup>()?.MultiSelectCountChanged.Subscribe(OnGalleryMultiSelectChanged);
		}

		private void OnIsLiteVersionChanged(bool isLiteVersion)
		{
			IsLiteVersion = isLiteVersion;
		}

		private void OnGalleryMultiSelectChanged(int count)
		{
			// For example, a count of 3 gives the selection template filled with 3, while a count
			// of 0 or 1 gives the default header.
			CreateNewAlbumHeader = count > 1 ? string.Format(albumButtonWithSelectionHeader, count) : defaultAlbumButtonHeader;
		}

		protected override void RaiseCommandsCanExecute()
		{
			base.RaiseCommandsCanExecute();
		}
		
		private Task OnLoadExternalPresetsAsync()
		{
			// The analytics event is sent before loading starts, so it is recorded even if the
			// load fails.
			Analytics.Send(AnalyticsEventsEnum.AI_Try_More_Presets, null);
			return _externalPresetsLoader.LoadExternalPresetCollectionAsync();
		}
		protected override void OnTrialChanged()
		{
			base.OnTrialChanged();

			// Runs after the base handler, so this value replaces whatever the base set.
			PurchaseVisible = _licenseChecker.IsTrial;
		}
	}
}
