using System.Windows;
using System.Windows.Controls;

namespace Common.UI.Controls
{
    /// <summary>
    /// The editor's expander.
    /// </summary>
    public class AnimatedExpander : Expander
    {
        /// <summary>
        /// Scrolls the enclosing scroll viewer so that the expander's header (its top edge) is
        /// shown.
        /// </summary>
        public void AutoBringHeaderIntoView()
        {
            if (IsLoaded)
            {
                BringIntoView(new Rect(0, 0, ActualWidth, 1));
            }
        }
    }
}
