using System.Windows.Input;
using Valbeza.Undo;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Handlers that bind the Undo and Redo application commands to the undo buffer
    /// (<see cref="CommandBuffer"/>). The preview handlers take the command only while the buffer
    /// has a step to undo or redo, so an element with its own undo gets it otherwise.
    /// </summary>
    public static class UndoRedoHelper
    {
        public static void HandleUndoCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CommandBuffer.CanUndo)
            {
                return;
            }
            CommandBuffer.Undo();
            e.Handled = true;
        }

        public static void HandleRedoCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CommandBuffer.CanRedo)
            {
                return;
            }
            CommandBuffer.Redo();
            e.Handled = true;
        }

        public static void CanExecuteUndoCommandPreview(object sender, CanExecuteRoutedEventArgs e)
        {
            if (CommandBuffer.CanUndo)
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        public static void CanExecuteRedoCommandPreview(object sender, CanExecuteRoutedEventArgs e)
        {
            if (CommandBuffer.CanRedo)
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        public static void CanExecuteUndoCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommandBuffer.CanUndo;
            e.Handled = true;
        }

        public static void CanExecuteRedoCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CommandBuffer.CanRedo;
            e.Handled = true;
        }
    }
}
