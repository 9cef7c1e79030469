/*
 * Declares a callback taking a window object, a dependency property and command arguments.
 */
using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.Worksheet
{
    public interface IWorksheetControlDebugger
    {
        void OnModeChanged(object spiritMainWindow,
            DependencyProperty activeDocumentProperty, ExecutedRoutedEventArgs e);
    }
}
