using System.Windows;
using System.Windows.Input;
using DevComponents.WpfDock;

namespace Spirit
{
    /// <summary>
    /// The docked window of the function browser.
    /// </summary>
    public class FunctionBrowserWindow : DockWindow
    {
        public FunctionBrowserWindow()
        {
            Header = "Functions";
            Content = new FunctionBrowser();
        }

        /// <summary>
        /// Shows the window (again, after it was closed) and puts the keyboard focus into it.
        /// </summary>
        public void OpenAndActivate()
        {
            Open();
            Keyboard.Focus((IInputElement)Content);
        }
    }
}
