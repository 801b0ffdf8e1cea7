using System.Windows;
using System.Windows.Controls.Primitives;

namespace TalleLin.UI.Styles;

/// <summary>
/// Interaction logic for SliderStyles.xaml
/// </summary>
public partial class SliderStyles
{

}
