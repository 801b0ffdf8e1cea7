/*
 * Orders texture category names so that "Custom", "Purchased Skies" and "X Membership Skies" come
 * first, in that order. Every other name follows them, sorted case-insensitively with the
 * invariant culture; for example, "Purchased Skies" sorts before "Abstract".
 */
using System;
using System.Collections.Generic;

namespace BravoRix.Filters.ViewModels.Textures;

internal class TextureCategoryComparer : IComparer<string>
{
	private readonly List<string> _textureCategoryOrder = new()
	{
		"Custom", "Purchased Skies", "X Membership Skies"
	};

    public int Compare(string? x, string? y)
    {
        var indexX = _textureCategoryOrder.IndexOf(x!);
        var indexY = _textureCategoryOrder.IndexOf(y!);

        if (indexX != -1 && indexY != -1)
        {
            return indexX.CompareTo(indexY);
        }

        if (indexX != -1)
        {
            return -1;
        }

        if (indexY != -1)
        {
            return 1;
        }

        return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
    }
}
