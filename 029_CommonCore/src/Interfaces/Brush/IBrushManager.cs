using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Brush
{
    /// <summary>
    /// FinishBrush is told the destination view; BeginBrush takes no arguments.
    /// </summary>
    public interface IBrushManager
    {
        void BeginBrush();
        void FinishBrush(NavigationToViewEnum destinationMode);
    }
}
