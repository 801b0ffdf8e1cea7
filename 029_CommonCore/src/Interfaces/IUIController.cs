/*
 * Raises notices that the filter mask changed or editing was enabled or disabled.
 */
namespace Common.Core.Interfaces
{
    public interface IUIController
    {
        void RaiseFilterMaskChanged();

        void RaiseEditingEnabledChanged(bool isEnabled);
    }
}
