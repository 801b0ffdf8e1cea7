using System.Windows;

namespace TalleLin.UI.Styles;

/// <summary>
/// Interaction logic for LibraryButtonStyles.xaml
/// </summary>
public partial class LibraryButtonStyles
{
}
