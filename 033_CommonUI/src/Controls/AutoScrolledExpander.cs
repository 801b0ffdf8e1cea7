using System.Windows;
using System.Windows.Controls;

namespace Common.UI.Controls
{
    /// <summary>
    /// An expander that can scroll the enclosing scroll viewer so that it is shown whole.
    /// </summary>
    public class AutoScrolledExpander : Expander
    {
        public void AutoBringIntoView()
        {
            if (IsLoaded)
            {
                BringIntoView(new Rect(0, 0, ActualWidth, ActualHeight));
            }
        }
    }
}
