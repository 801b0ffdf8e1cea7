namespace TalleLin.UI.ViewModels.UserQualification;

/// <summary>
/// Image paths for a before/after comparison of two effects alone and combined, with labels for
/// each effect; set only at initialization.
/// </summary>
public class BeforeAfterConfig
{
	/// <summary>
	/// Original image without effect.
	/// </summary>
	public string OriginalImagePath { get; init; }

	/// <summary>
	/// Image with effect 1.
	/// </summary>
	public string Effect1ImagePath { get; init; }

	/// <summary>
	/// Image with effect 2.
	/// </summary>
	public string Effect2ImagePath { get; init; }

	/// <summary>
	/// Image with both effects.
	/// </summary>
	public string BothEffectsImagePath { get; init; }

	/// <summary>
	/// The label for the effect 1.
	/// </summary>
	public string Effect1Label { get; init; }

	/// <summary>
	/// The label for the effect 2.
	/// </summary>
	public string Effect2Label { get; init; }
}
