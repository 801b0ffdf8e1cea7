using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    public interface IBrushHistoryManager
    {
        void AddOperation(MaskingType maskingType);

        /// <summary>
        /// Whether the tool session's changes are thrown away when it ends.
        /// </summary>
        void SetDiscardChanges(bool discardChanges);
    }
}
