using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.UI;

namespace TalleLin.UI.Behaviors
{
    /// <summary>
    /// A text box in which a name is edited in place: it takes the focus when it is shown; Enter,
    /// or leaving it, hands the new name to the command, Escape the old one (the box's Tag), as an
    /// EditableTextChangedEventArgs.
    /// </summary>
    public static class RenameBoxBehavior
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(RenameBoxBehavior), new PropertyMetadata(null, OnCommandChanged));

        public static void SetCommand(DependencyObject element, ICommand value) => element.SetValue(CommandProperty, value);

        public static ICommand GetCommand(DependencyObject element) => (ICommand)element.GetValue(CommandProperty);

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The box's events are taken once, when it gets its first command.
            if (d is not TextBox box || e.OldValue != null)
                return;

            box.IsVisibleChanged += OnVisibleChanged;
            box.KeyDown += OnKeyDown;
            box.LostFocus += (sender, _) => Finish((TextBox)sender, true);
        }

        private static void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var box = (TextBox)sender;
                box.Focus();
                box.SelectAll();
            }
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key is Key.Enter or Key.Escape)
            {
                Finish((TextBox)sender, e.Key == Key.Enter);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A box already hidden (its edit ended) hands nothing on again.
        /// </summary>
        private static void Finish(TextBox box, bool accept)
        {
            if (!box.IsVisible)
                return;

            var oldName = box.Tag as string;
            GetCommand(box)?.Execute(new EditableTextChangedEventArgs(oldName, accept ? box.Text : oldName, TextChangeReason.Done));
        }
    }
}
