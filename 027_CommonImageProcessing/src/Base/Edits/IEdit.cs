using System.Collections.Generic;

namespace Common.ImageProcessing.Base.Edits
{
    /// <summary>
    /// One edit (a tool applied once) on a layer, as the engine listed it.
    /// </summary>
    public interface IEdit
    {
        string Id { get; }

        string Name { get; }

        bool IsCurrent { get; }

        bool IsReseted { get; }

        IReadOnlyCollection<PrettyName> PrettyNames { get; }

        bool HasMask { get; }

        bool IsLocked { get; }
    }
}
