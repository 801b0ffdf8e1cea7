namespace Common.Luminosity.ViewModels
{
	using Common.Luminosity.Models;
	using Common.UI.ViewModels.BrushSettings;

	/// <summary>
	/// Represent Luminosity model view.
	/// </summary>
	public class LuminositySettingsViewModel : BaseBrushSettingsViewModel
	{
		/// <summary>
		/// Adds nothing; all settings behaviour comes from the base brush settings view model.
		/// </summary>
		public LuminositySettingsViewModel(ILuminosityModel model) : base(model)
		{
		}
	}
}
