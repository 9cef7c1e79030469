using System;
using System.Windows;

namespace Valbeza.Wpf
{
    /// <summary>
    /// A window shown just below the element it tells about (its <see cref="PositionProvider"/>:
    /// an <see cref="IPositionProvider"/> or a shown <see cref="UIElement"/>), kept inside the work
    /// area; without one it is centred on its owner.
    /// </summary>
    public class WindowLocatedRelativelyToPositionProvider : Window
    {
        public WindowLocatedRelativelyToPositionProvider()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeChanged += (s, e) => UpdateLocation();
        }

        /// <summary>
        /// The element the window is placed at; null or anything else centres it on its owner.
        /// </summary>
        public object PositionProvider { get; set; }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            UpdateLocation();
        }

        private void UpdateLocation()
        {
            Point? bottomLeft = null;
            if (PositionProvider is IPositionProvider provider && provider.IsVisible)
            {
                bottomLeft = provider.PointToScreen(new Point(0, provider.ActualHeight));
            }
            else if (PositionProvider is FrameworkElement element && element.IsVisible)
            {
                bottomLeft = element.PointToScreen(new Point(0, element.ActualHeight));
            }

            var source = PresentationSource.FromVisual(this);
            if (bottomLeft == null || source?.CompositionTarget == null)
            {
                return;
            }

            // Screen points are device pixels; the window is placed in device-independent units.
            var location = source.CompositionTarget.TransformFromDevice.Transform(bottomLeft.Value);
            var workArea = SystemParameters.WorkArea;
            Left = Math.Max(workArea.Left, Math.Min(location.X, workArea.Right - ActualWidth));
            Top = Math.Max(workArea.Top, Math.Min(location.Y, workArea.Bottom - ActualHeight));
        }
    }
}
