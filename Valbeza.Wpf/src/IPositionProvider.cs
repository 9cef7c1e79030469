using System.Windows;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Something a popup can be placed at: an area with a size, and the translation of its points.
    /// </summary>
    public interface IPositionProvider
    {
        Point TranslatePoint(Point point, UIElement relativeTo);

        Point PointToScreen(Point point);

        double ActualHeight { get; }

        double ActualWidth { get; }

        bool IsVisible { get; }
    }
}
