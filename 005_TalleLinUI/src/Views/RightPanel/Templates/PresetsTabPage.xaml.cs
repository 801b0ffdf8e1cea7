using System.Windows.Controls;
using System.Windows.Input;
using Common.UI;
using TalleLin.UI.ViewModels.RightPanel.Templates;

namespace TalleLin.UI.Views.RightPanel.Templates;

/// <summary>
/// PresetsTabPage.
/// </summary>
public partial class PresetsTabPage : Page
{
    public PresetsTabPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Enter in a preset's name box gives the preset its new name, which ends its rename.
    /// </summary>
    private void OnNameKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter && sender is TextBox { DataContext: PresetViewModel preset } nameBox)
        {
            preset.NameChangedCommand.Execute(new EditableTextChangedEventArgs(preset.PresetName, nameBox.Text, TextChangeReason.Done));
        }
    }
}
