/*
 * Declares a store for texture items that keeps two lists, all items and promo items, and replaces
 * each list from a supplied sequence.
 */
using System.Collections.Generic;
using FenteNo.Filters.Interfaces;

namespace BravoRix.Filters.Models.Textures;

public interface ISkyReplacementTexturesStorage
{
    List<ITextureItem> AllTextureItems { get; }
    List<ITextureItem> PromoTextureItems { get; }

    void UpdateAllItems(IEnumerable<ITextureItem> allTextureItems);
    void UpdatePromoItems(IEnumerable<ITextureItem> allTextureItems);
}
