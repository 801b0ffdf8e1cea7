/*
 * Enumerates four item kinds: slider, check box, curves and separator.
 */
namespace BravoRix.Filters.Enums;

public enum ItemType
{
	Slider,
	CheckBox,
	Curves,
	Separator
}
