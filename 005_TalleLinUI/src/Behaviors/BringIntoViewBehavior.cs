using Common.UI.Controls;
using FenteNo.Filters.ViewModels.Base;
using System.Windows;

namespace TalleLin.UI.Behaviors
{
    /// <summary>
    /// Enables the ability to bring an UI element (or some element from its subtree) into view when required.
    /// </summary>
    public static class BringIntoViewBehavior
    {
        public static readonly DependencyProperty CommandSourceProperty =
            DependencyProperty.RegisterAttached("CommandSource", typeof(CollapsibleViewModel), typeof(BringIntoViewBehavior), new PropertyMetadata(null, OnCommandSourceChanged));

        /// <summary>
        /// Sets the command source.
        /// </summary>
        /// <param name="element">The element from which to retrieve the value.</param>
        /// <param name="value">The command source.</param>
        public static void SetCommandSource(DependencyObject element, CollapsibleViewModel value) => element.SetValue(CommandSourceProperty, value);

        /// <summary>
        /// Gets the command source.
        /// </summary>
        /// <param name="element">The element from which to retrieve the value.</param>
        /// <returns>The command source.</returns>
        public static CollapsibleViewModel GetCommandSource(DependencyObject element) => (CollapsibleViewModel)element.GetValue(CommandSourceProperty);

        /// <summary>
        /// Only AutoScrolledExpander targets take effect; other elements keep the value but gain no
        /// behaviour.
        /// </summary>
        private static void OnCommandSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AutoScrolledExpander expander)
                if (e.NewValue is CollapsibleViewModel navigateVM)
                    navigateVM.RequestBringIntoView = () => expander.AutoBringIntoView();
        }
    }
}
