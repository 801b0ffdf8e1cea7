/*
 * Accepts a preset name only if it has text and is at most 99 characters long.
 */
using Common.Infrastructure.Common.Extensions;

namespace TalleLin.Core.Templates.Helpers;

public static class PresetsHelper
{
    public static bool ValidateName(string newName)
    {
        return newName.HasText() && newName.Length > 0 && newName.Length < 100;
    }
}
