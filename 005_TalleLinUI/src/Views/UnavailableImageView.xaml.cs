using System.Windows.Controls;

namespace TalleLin.UI.Views;

/// <summary>
/// The screen of a selected image that cannot be opened.
/// </summary>
public partial class UnavailableImageView : UserControl
{
    public UnavailableImageView()
    {
        InitializeComponent();
    }
}
