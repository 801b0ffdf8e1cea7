/*
 * Kinds of user collection with display Description attributes; Purchased is the only member
 * without one.
 */
using System.ComponentModel;

namespace TalleLin.Core.Templates.Models.UserTemplates;

public enum UserTemplateCollectionType
{
    [Description("X-Membership")]
    XMembership,

    [Description("Favorites")]
    Favorite,

    [Description("Legacy Presets")]
    Legacy,

    Purchased,

    [Description("My Presets")]
    User
}
