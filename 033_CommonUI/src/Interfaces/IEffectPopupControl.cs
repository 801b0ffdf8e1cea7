/*
 * Marker interface with no members; PopupEnableChangedEvent publishes instances of it.
 */
namespace Common.UI.Interfaces
{
    public interface IEffectPopupControl
    {
    }
}
