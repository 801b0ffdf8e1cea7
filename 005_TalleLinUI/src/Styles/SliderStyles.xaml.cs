using System.Windows;
using System.Windows.Controls.Primitives;
using MahApps.Metro.Controls;

namespace TalleLin.UI.Styles;

/// <summary>
/// Interaction logic for SliderStyles.xaml
/// </summary>
public partial class SliderStyles
{

}
