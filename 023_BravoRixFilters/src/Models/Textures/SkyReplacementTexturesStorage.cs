/*
 * Holds two list snapshots of texture items, all and promo, and each Update method replaces its
 * list wholesale. ToList copies the given sequence, and both properties stay null until they are
 * first updated.
 */
using System.Collections.Generic;
using System.Linq;
using FenteNo.Filters.Interfaces;

namespace BravoRix.Filters.Models.Textures
{
    public class SkyReplacementTexturesStorage : ISkyReplacementTexturesStorage
    {
        public List<ITextureItem> AllTextureItems { get; private set; }

        public List<ITextureItem> PromoTextureItems { get; private set; }

        public void UpdateAllItems(IEnumerable<ITextureItem> allTextureItems)
        {
            AllTextureItems = allTextureItems.ToList();
        }

        public void UpdatePromoItems(IEnumerable<ITextureItem> textureItems)
        {
            PromoTextureItems = textureItems.ToList();
        }
    }
}
