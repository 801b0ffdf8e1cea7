using System.Windows;

namespace TalleLin.UI.Styles;

public partial class RightPanelButtonStyles
{

}
