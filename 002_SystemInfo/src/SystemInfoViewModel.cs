/*
 * Backs the system info window. LoadedCommand fills Info with the report, and SaveAsCommand asks
 * for a zip path and hands Info to the model for packing.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Enums.Dialogs;
using Common.MVVM;
using Common.MVVM.Commands;
using Prism.Commands;
using FenteNo.UI.Dialogs;

namespace SystemInfo;

internal class SystemInfoViewModel : ObservableItem
{
	private const string ZipFileFilter = "(*.zip)|*.zip";

	private readonly SystemInfoModel _model;
	private readonly DialogCreator _dialogCreator;

	private DelegateCommand _loadedCommand;
	private string _info;
	private AsyncCommand _saveAsCommand;
	private bool _isBusy;

	/// <summary>
	/// Commands are created on first access and then reused.
	/// </summary>
	public DelegateCommand LoadedCommand => _loadedCommand ??= new DelegateCommand(LoadedCommandExecute);
	public AsyncCommand SaveAsCommand => _saveAsCommand ??= new AsyncCommand(SaveAsCommandExecuteAsync);

	public bool IsBusy
	{
		get => _isBusy;
		set => SetProperty(ref _isBusy, value);
	}

	public string Info
	{
		get => _info;
		set => SetProperty(ref _info, value);
	}

	public SystemInfoViewModel()
	{
		_model = new SystemInfoModel();
		_dialogCreator = new DialogCreator();
	}

	private async void LoadedCommandExecute()
	{
		Info = await _model.GetInfoAsync();
	}

	private async Task SaveAsCommandExecuteAsync()
	{
		// Suggests SystemInformation as the file name and limits the dialog to .zip files.
		var dialog = _dialogCreator.CreateSaveFileDialog(ZipFileFilter, "SystemInformation", null);

		if (dialog.ShowDialog() == DialogResult.Ok)
		{
			// IsBusy stays true for the whole save, and the finally block clears it even when the
			// save throws.
			IsBusy = true;
			try
			{
				await _model.SaveAllInfoToZipAsync(Info, dialog.FileName);
			}
			finally
			{
				IsBusy = false;
			}
		}
	}
}
