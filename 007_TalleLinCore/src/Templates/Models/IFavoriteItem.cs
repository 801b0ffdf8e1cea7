/*
 * Favorite flag with a setter method and an event carrying the new value.
 */
using System;

namespace TalleLin.Core.Templates.Models;

public interface IFavoriteItem
{
    event Action<bool> IsFavoriteChanged;

    bool IsFavorite { get; }

    void SetFavorite(bool isFavorite);
}
