/*
 * Preset dialogs: three bool confirmations, a file picker that outputs a path, and an error
 * notice.
 */
namespace TalleLin.Core.Templates.Dialogs;

public interface IPresetDialog
{
    bool OverwriteDialog(string presetName);

    bool DeleteDialog(string presetName);

    bool ApplyDialog();

    bool LoadPresetCollectionDialog(out string filePath);

    void SomethingWentWrongDialog();
}
