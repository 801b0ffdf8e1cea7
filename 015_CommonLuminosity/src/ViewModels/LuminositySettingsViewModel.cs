namespace Common.Luminosity.ViewModels
{
	using Common.ImageProcessing.Primitives;
	using Common.Luminosity.Models;
	using Common.UI.ViewModels.BrushSettings;
	using Prism.Commands;

	/// <summary>
	/// Represent Luminosity model view: the luminance range of the mask, from 0 to 100 as its
	/// slider shows it, which follows the model's settings (no range shows as the whole one) and is
	/// applied as it is dragged, and the mask's reset and edit.
	/// </summary>
	public class LuminositySettingsViewModel : BaseBrushSettingsViewModel
	{
		private double _selectionStart;
		private double _selectionEnd = 100;
		private bool _isResetEnabled;

		public LuminositySettingsViewModel(ILuminosityModel model) : base(model)
		{
			model.Changed += settings => (SelectionStart, SelectionEnd) = settings.IsValid ? (settings.Low * 100, settings.High * 100) : (0, 100);
			model.ResetEnabledChanged += isEnabled =>
			{
				_isResetEnabled = isEnabled;
				ResetCommand.RaiseCanExecuteChanged();
			};
			// The slider's drag: it begins the masking, previews the range as it moves and applies it
			// where it ends.
			BeginDragCommand = new DelegateCommand(model.BeginMasking);
			DragProgressCommand = new DelegateCommand(() => model.ApplyMask(Settings, true));
			EndDragCommand = new DelegateCommand(() => model.ApplyMask(Settings, false));
			ResetCommand = new DelegateCommand(model.ResetMask, () => _isResetEnabled);
			EditMaskCommand = new DelegateCommand(model.PrepareForEditMask);
		}

		public double SelectionStart
		{
			get => _selectionStart;
			set => SetProperty(ref _selectionStart, value);
		}

		public double SelectionEnd
		{
			get => _selectionEnd;
			set => SetProperty(ref _selectionEnd, value);
		}

		public DelegateCommand BeginDragCommand { get; }

		public DelegateCommand DragProgressCommand { get; }

		public DelegateCommand EndDragCommand { get; }

		public DelegateCommand ResetCommand { get; }

		public DelegateCommand EditMaskCommand { get; }

		private LuminositySettings Settings => new LuminositySettings((float)(SelectionStart / 100), (float)(SelectionEnd / 100));
	}
}
