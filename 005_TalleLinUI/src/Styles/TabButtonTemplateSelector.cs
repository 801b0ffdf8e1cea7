/*
 * Chooses EditsTabButtonTemplate for EditsTabButtonViewModel items and TabButtonTemplate for every
 * other item.
 */
using System.Windows;
using FenteNo.RightPanel.ViewModels.TabButtons;

namespace TalleLin.UI.Styles;

public class TabButtonTemplateSelector : System.Windows.Controls.DataTemplateSelector
{
    public DataTemplate TabButtonTemplate { get; set; }

    public DataTemplate EditsTabButtonTemplate { get; set; }

    public override DataTemplate SelectTemplate(object? item, DependencyObject container)
    {
        // A null item fails the type test, so it gets the general template.
        return item is not EditsTabButtonViewModel ? TabButtonTemplate : EditsTabButtonTemplate;
    }
}
