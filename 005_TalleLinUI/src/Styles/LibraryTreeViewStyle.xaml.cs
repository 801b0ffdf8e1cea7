using System.Windows;
using FenteNo.DAM.Core.Models;

namespace TalleLin.UI.Styles;

/// <summary>
/// Interaction logic for LibraryTreeViewStyle.xaml
/// </summary>
public partial class LibraryTreeViewStyle
{
}
