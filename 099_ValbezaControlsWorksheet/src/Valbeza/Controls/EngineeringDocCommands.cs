using System.Windows.Input;

namespace Valbeza.Controls
{
    /// <summary>
    /// Commands a document raises for the main window: zooming in by a number of steps (the
    /// parameter, an int; negative zooms out).
    /// </summary>
    public static class EngineeringDocCommands
    {
        public static readonly RoutedUICommand ZoomIn = new RoutedUICommand("Zoom In", "ZoomIn", typeof(EngineeringDocCommands));
    }
}
