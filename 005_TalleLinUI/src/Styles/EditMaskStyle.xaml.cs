using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace TalleLin.UI.Styles
{
    public partial class EditMaskStyle : System.Windows.ResourceDictionary
    {
    }
}
