/*
 * Preset packs; numbering starts at 1, so the default value 0 matches no member.
 */
using System.ComponentModel;

namespace TalleLin.Core.Templates;

public enum PresetPacks
{
    [Description("Creative Landscape")] CreativeLandscape = 1
}
