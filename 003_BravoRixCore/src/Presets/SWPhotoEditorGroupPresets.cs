/*
 * Names preset groups with consecutive values from 5, so Essentials is 5 and Analog is 20.
 */
namespace BravoRix.Core.Presets;

public enum SWPhotoEditorGroupPresets
{
	Essentials = 5,
	Dramatic,
	Landscape,
	Portrait,
	Street,
	Travel,
	Aerial,
	AccentAI,
	Corporate,
	AnalogStyle,
	Lifestyle,
	BWBasic,
	Professional,
	Creative,
	BWFilmEmulation,
	Analog
}
