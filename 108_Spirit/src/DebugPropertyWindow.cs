using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;

namespace Spirit
{
    /// <summary>
    /// Debug window: a property grid on the element that had the keyboard focus when it opened.
    /// </summary>
    public class DebugPropertyWindow : Window
    {
        public DebugPropertyWindow()
        {
            Title = "Properties";
            Width = 400;
            Height = 600;
            Content = new WindowsFormsHost { Child = new PropertyGrid { SelectedObject = Keyboard.FocusedElement } };
        }
    }
}
