using System.Collections.Generic;
using System.Windows;
using Common.MVVM.Helper;

namespace Common.UI.Controls
{
    /// <summary>
    /// Marks elements of the main window, found by their AutomationId, as highlighted (the
    /// attached IsHighlighted, which styles show), and clears those marks again.
    /// </summary>
    public static class ButtonHighlighter
    {
        private static readonly List<FrameworkElement> HighlightedElements = new List<FrameworkElement>();

        public static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.RegisterAttached("IsHighlighted", typeof(bool), typeof(ButtonHighlighter), new PropertyMetadata(false));

        public static bool GetIsHighlighted(DependencyObject element) => (bool)element.GetValue(IsHighlightedProperty);

        public static void SetIsHighlighted(DependencyObject element, bool value) => element.SetValue(IsHighlightedProperty, value);

        /// <summary>
        /// Highlights the elements with these ids; the earlier highlights are removed first.
        /// </summary>
        public static void HighlightElements(IEnumerable<string> automationIds)
        {
            RemoveAllHighlights();
            var window = Application.Current?.MainWindow;
            foreach (string automationId in automationIds)
            {
                var element = string.IsNullOrEmpty(automationId) ? null : UIHelper.FindElementByAutomationId(window, automationId);
                if (element != null)
                {
                    SetIsHighlighted(element, true);
                    HighlightedElements.Add(element);
                }
            }
        }

        public static void RemoveAllHighlights()
        {
            foreach (var element in HighlightedElements)
            {
                SetIsHighlighted(element, false);
            }
            HighlightedElements.Clear();
        }
    }
}
