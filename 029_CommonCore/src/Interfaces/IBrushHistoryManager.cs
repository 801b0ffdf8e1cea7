using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    public interface IBrushHistoryManager
    {
        void AddOperation(MaskingType maskingType);
    }
}
