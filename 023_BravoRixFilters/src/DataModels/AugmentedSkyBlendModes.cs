/*
 * Names the blend modes for an augmented sky layer as fixed upper-case strings, one per mode.
 */
namespace BravoRix.Filters.DataModels;

public static class AugmentedSkyBlendModes
{
	public const string Lighten = "LIGHTEN";
	public const string AlphaBlend = "ALPHA BLEND";
	public const string Multiply = "MULTIPLY";
	public const string Add = "ADD";
	public const string Screen = "SCREEN";
}
