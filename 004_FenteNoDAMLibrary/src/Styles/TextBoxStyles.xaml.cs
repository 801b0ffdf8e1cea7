/*
 * Partial code-behind for a XAML resource dictionary, with an empty constructor.
 */
using System.Windows;

namespace FenteNo.DAM.Library.Styles;

public partial class TextBoxStyles : ResourceDictionary
{
	public TextBoxStyles()
    {
    }
}
