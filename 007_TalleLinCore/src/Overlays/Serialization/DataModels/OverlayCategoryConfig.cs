using System;
using System.Collections.Generic;
using Common.ImageProcessing.Primitives;
using CyraTo;

namespace TalleLin.Core.Overlays.Serialization.DataModels;

/// <summary>
/// The config.json of an overlay category's folder: the category and its packs of overlays,
/// whose files lie beside it.
/// </summary>
public class OverlayCategoryConfig
{
    public Guid Guid { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public List<OverlayPackConfig> Packs { get; set; } = new();
}

public class OverlayPackConfig
{
    public string Name { get; set; }

    public List<OverlayConfig> Overlays { get; set; } = new();
}

public class OverlayConfig
{
    public Guid Guid { get; set; }

    public string Name { get; set; }

    public string File { get; set; }

    public string Preview { get; set; }

    public float Opacity { get; set; } = 1f;

    public MiplBlendMode BlendMode { get; set; }

    public ScaleMode ScaleMode { get; set; } = ScaleMode.AspectFill;
}
