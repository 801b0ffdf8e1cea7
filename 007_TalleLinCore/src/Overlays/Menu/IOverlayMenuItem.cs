/*
 * Disposable menu entry for one overlay, exposing its name, texture frame and filter; IsSelected
 * is read-only here, so selection changes through Select.
 */
using System;
using Common.Core.Interfaces.Textures;
using BravoRix.Filters.Models.Filters;

namespace TalleLin.Core.Overlays.Menu;

public interface IOverlayMenuItem : IDisposable
{
    bool IsSelected { get; }

    string Name { get; }

    ITextureFrame TextureFrame { get; }

    OverlayFilterModel Filter { get; }

    void Select();

    void SetHighlighted(bool isHighlighted);
}
