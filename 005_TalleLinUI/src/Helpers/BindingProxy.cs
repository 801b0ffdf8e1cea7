/*
 * Wraps one object in the Data dependency property of a Freezable; CreateInstanceCore returns a
 * fresh proxy, as Freezable cloning needs.
 */
using System.Windows;

namespace TalleLin.UI.Helpers;

public class BindingProxy : Freezable
{
	public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

	public object Data
	{
		get
		{
			return GetValue(DataProperty);
		}
		set
		{
			SetValue(DataProperty, value);
		}
	}

	protected override Freezable CreateInstanceCore()
	{
		return new BindingProxy();
	}
}
