/*
 * Supplies the standard WPF cross cursor as the dynamic cursor for picking a luminosity point.
 */
using System;
using System.Windows.Input;
using Common.Infrastructure.Interfaces.Cursors;

namespace Common.Luminosity
{
	public class LuminosityPickerCursor : IDynamicCursor
	{
		public IDisposable Cursor { get; } = System.Windows.Input.Cursors.Cross;
	}
}
