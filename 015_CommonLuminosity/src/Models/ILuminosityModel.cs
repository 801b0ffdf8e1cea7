using System;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.ImageProcessing.Primitives;

namespace Common.Luminosity.Models
{
	/// <summary>
	/// Describes model for brightness correction.
	/// </summary>
	public interface ILuminosityModel: IBrushModel, INavigateAwareExtended
	{
		#region Events

		/// <summary>
		/// Occurs when settings are changed.
		/// </summary>
		event Action<LuminositySettings> Changed;

		/// <summary>
		/// Occurs when reset active button state is changed
		/// </summary>
		event Action<bool> ResetEnabledChanged;

		#endregion

		#region Methods

		/// <summary>
		/// Begin masking for the current layer.
		/// </summary>
		void BeginMasking();

		/// <summary>
		/// Apply mask for the current layer.
		/// </summary>
		/// <param name="settings"> Luminosity settings. </param>
		/// <param name="preview"> Indicate high or low quality mask. </param>
		void ApplyMask(LuminositySettings settings, bool preview);

		/// <summary>
		/// Reset mask for the current layer.
		/// </summary>
		void ResetMask();

		/// <summary>
		///  Updates the luminosity settings and applies them for the selected <paramref name="point"/>.
		/// </summary>
		void CalculateLuminositySettings(IntPoint point);

		/// <summary>
		/// Prepares the current masking instrument's model for editing the mask and begins a brush,
		/// so the mask can then be edited by hand.
		/// </summary>
		void PrepareForEditMask();
		#endregion
	}
}
