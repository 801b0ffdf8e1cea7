using System.Collections.Generic;
using Common.ImageProcessing.Base.Edits;

namespace ImageProcessing;

/// <summary>
/// An edit as the engine listed it when the layer was asked; later changes in the engine do not
/// show in it.
/// </summary>
internal class ImageEdit : IEdit
{
    private readonly MiplApi _miplApi;

    public ImageEdit(string id, string name, bool isCurrent, bool isReseted, IReadOnlyCollection<PrettyName> prettyNames, bool hasMask, bool isLocked, MiplApi miplApi)
    {
        Id = id;
        Name = name;
        IsCurrent = isCurrent;
        IsReseted = isReseted;
        PrettyNames = prettyNames;
        HasMask = hasMask;
        IsLocked = isLocked;
        _miplApi = miplApi;
    }

    public string Id { get; }

    public string Name { get; }

    public bool IsCurrent { get; }

    public bool IsReseted { get; }

    public IReadOnlyCollection<PrettyName> PrettyNames { get; }

    public bool HasMask { get; }

    public bool IsLocked { get; }
}
