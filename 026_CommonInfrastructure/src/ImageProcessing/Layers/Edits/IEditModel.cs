using System.Collections.Generic;
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.ImageProcessing.Layers.Edits
{
    /// <summary>
    /// One edit of a layer: the filter it applies, whether it is the current one, reset, masked,
    /// raw or locked, and its names.
    /// </summary>
    public interface IEditModel
    {
        string Id { get; }

        bool IsCurrent { get; }

        bool IsReseted { get; }

        FilterType FilterType { get; }

        IReadOnlyCollection<PrettyName> PrettyNames { get; }

        bool HasMask { get; }

        bool IsRaw { get; }

        bool IsLocked { get; }
    }
}
