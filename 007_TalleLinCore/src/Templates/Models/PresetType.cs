/*
 * Preset kinds; Default is 0, and only User has a Description attribute.
 */
using System.ComponentModel;

namespace TalleLin.Core.Templates.Models;

public enum PresetType
{
    Default,
    [Description("Yours")] User,
    Favorites,
    Legacy,
    Temporary,
    XMembership,
    External,
    Manual,
    AI
}
