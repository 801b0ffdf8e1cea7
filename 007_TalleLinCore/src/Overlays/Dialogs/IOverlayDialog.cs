/*
 * Overlay dialogs: a delete prompt for a named overlay that answers with a bool, and a
 * removal-error notice.
 */
namespace TalleLin.Core.Overlays.Dialogs;

public interface IOverlayDialog
{
    bool DeleteDialog(string overlayName);

    void SomethingWentWrongRemoveDialog();
}
