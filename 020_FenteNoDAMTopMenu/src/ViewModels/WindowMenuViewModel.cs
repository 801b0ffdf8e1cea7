/*
 * View-model for the window menu. It shows the name of the selected image and maximizes or
 * minimizes the application's main window. The name is recalculated on each
 * RaiseCommandsCanExecute call. In plugin mode the plugin manager's image name is used; otherwise
 * the file name is taken from the selected model's image path.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces.Plugin;
using Prism.Commands;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Projects;
using System.Windows;
using Unity;


namespace FenteNo.DAM.TopMenu.ViewModels
{
	public class WindowMenuViewModel : MenuViewModelBase
	{

		#region Public properties

		[Dependency]
		public IPluginManager PluginManager { get; init; }

		[Dependency]
		public GalleryManager GalleryManager { get; init; }

		#endregion

		#region Private fields

		private string _selectedImageName;
		private bool _isImageNameVisible;
		#endregion

		#region Constructors

		//For constructor based DI
		public WindowMenuViewModel(ProjectsStorage projectsStorage) : base(projectsStorage)
		{
		}
		#endregion

		#region Binding properties
		public string SelectedImageName
		{
			get => _selectedImageName;
			set
			{
				if (_selectedImageName != value)
				{
					_selectedImageName = value;
					RaisePropertyChanged(nameof(SelectedImageName));
				}
			}
		}

		public bool IsImageNameVisible
		{
			get => _isImageNameVisible;
			set
			{
				if (_isImageNameVisible != value)
				{
					_isImageNameVisible = value;
					RaisePropertyChanged(nameof(IsImageNameVisible));
				}
			}
		}
		#endregion

		#region Commands
		public DelegateCommand MinimizeCommand => new DelegateCommand(Minimize);

		public DelegateCommand ZoomCommand => new DelegateCommand(Zoom);
		#endregion

		#region Protected methods

		protected override void RaiseCommandsCanExecute()
		{
			// The null-conditional chain yields null when there is no gallery manager, no selected
			// model or no path. In that case SelectedImageName keeps its previous value.
			var imagePath = GalleryManager?.CurrentSelectedModel?.GetImagePath();
			if (imagePath != null)
			{
				if (IsPluginMode)
				{
					SelectedImageName = PluginManager.OriginalImageName;
				}
				else
				{
					// Only the last path segment is shown, so a path ending in "\img01.jpg"
					// becomes "img01.jpg".
					SelectedImageName = System.IO.Path.GetFileName(imagePath);
				}
			}

			// The name is shown only when it is non-empty, which covers both the null and the
			// empty string case.
			IsImageNameVisible = !string.IsNullOrEmpty(SelectedImageName);

			MinimizeCommand.RaiseCanExecuteChanged();
			ZoomCommand.RaiseCanExecuteChanged();
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Both window actions act on Application.Current.MainWindow, not on the window that hosts
		/// the menu.
		/// </summary>
		public  void Zoom()
		{
			Application.Current.MainWindow.WindowState = WindowState.Maximized;
		}

		public  void Minimize()
		{
			Application.Current.MainWindow.WindowState = WindowState.Minimized;
		}
		#endregion
	}
}
