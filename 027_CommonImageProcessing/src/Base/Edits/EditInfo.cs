using System.Collections.Generic;

namespace Common.ImageProcessing.Base.Edits
{
    /// <summary>
    /// The engine's record of one edit on a layer: its id and tool name, whether it is the
    /// layer's current edit, whether all its parameters are at their defaults, its display names,
    /// whether it has a mask and whether it is locked.
    /// </summary>
    public class EditInfo
    {
        public EditInfo(string id, string name, bool isCurrent, bool isReseted, List<PrettyName> prettyNames, bool hasMask, bool isLocked)
        {
            ID = id;
            Name = name;
            IsCurrent = isCurrent;
            IsReseted = isReseted;
            PrettyNames = prettyNames;
            HasMask = hasMask;
            IsLocked = isLocked;
        }

        public string ID { get; }

        public string Name { get; }

        public bool IsCurrent { get; }

        public bool IsReseted { get; }

        public List<PrettyName> PrettyNames { get; }

        public bool HasMask { get; }

        public bool IsLocked { get; }
    }
}
