/*
 * Maps Ctrl+Z and Ctrl+Y key presses inside the element to the Undo and Redo commands of a shared
 * history command manager. That manager is fetched from the mediator container when the behavior
 * is attached. The key event is not marked handled, so it keeps routing to the focused control.
 */
using Microsoft.Xaml.Behaviors;
using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.Mediators;
using System.Windows;
using System.Windows.Input;

namespace TalleLin.UI.Behaviors
{
    public class GlobalUndoRedoBehavior : Behavior<FrameworkElement>
    {
        private DAMHistoryCommandManager _historyCommands;

        protected override void OnAttached()
        {
            AssociatedObject.PreviewKeyDown += CaptureUndoRedoCommands;

            base.OnAttached();
            // The null-conditional calls below tolerate a missing manager or missing commands.
            _historyCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().DamHistoryCommands;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewKeyDown -= CaptureUndoRedoCommands;

            base.OnDetaching();
        }

        private void CaptureUndoRedoCommands(object sender, KeyEventArgs e)
        {
            // This is a bitmask test, so Shift or Alt held together with Ctrl still matches.
            if (e.Key == Key.Z && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                _historyCommands?.Undo?.Execute();
            }
            else if (e.Key == Key.Y && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                _historyCommands?.Redo?.Execute();
            }
        }
    }
}
