using System.Windows;

namespace TalleLin.UI.Styles;

/// <summary>
/// Interaction logic for LibraryIconsResources.xaml
/// </summary>
public partial class LibraryIconsResources
{
}
