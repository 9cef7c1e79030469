/*
 * Tracks a single rubber-band drag on a container. The constructor subscribes to the container's
 * mouse move and mouse up events and captures the mouse. Each move far enough from the start point
 * draws or resizes a dashed rectangle adorner. Mouse up unsubscribes, removes the rectangle,
 * releases capture and raises DragDone with the release point, so an instance handles one drag
 * only.
 */
namespace Valbeza.Controls.Core
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Valbeza.Wpf;

    public class SelectionDragger : ISelectionDragger
    {
        private readonly UIElement _container;
        private readonly Point _startPoint;
        private SelectionDraggerRubberBand _selectionDraggerRubberBand;

        /// <summary>
        /// Starts with an empty handler, so DragDone can be raised without a null check even when
        /// nobody subscribed.
        /// </summary>
        public event Action<Point> DragDone = d => { };

        public SelectionDragger(UIElement container, Point startPosition)
        {
            this._container = container;
            this._startPoint = startPosition;

            this._container.MouseMove += this.MouseMove;
            this._container.MouseUp += this.MouseUp;

            Mouse.Capture(this._container);
        }

        /// <summary>
        /// Converts the event position into container coordinates before calling the point
        /// overload.
        /// </summary>
        private void MouseUp(object sender, MouseButtonEventArgs e)
            => this.MouseUp(e.GetPosition(this._container));

        private void MouseMove(object sender, MouseEventArgs e)
            => this.MouseMove(e.GetPosition(this._container));

        private void MouseUp(Point location)
        {
            this._container.MouseMove -= this.MouseMove;
            this._container.MouseUp -= this.MouseUp;

            // Still null when the pointer never moved far enough, so a plain click creates no
            // adorner and has nothing to remove.
            if (this._selectionDraggerRubberBand != null)
            {
                this._selectionDraggerRubberBand.Remove();
            }

            Mouse.Capture(null);
            this.DragDone(location);
        }

        private void MouseMove(Point location)
        {
            // Ignores small jitter, so a click does not start a visible selection.
            if (!WpfUtils.IsSignificantMouseMove(this._startPoint, location))
            {
                return;
            }

            // The rubber band is created lazily, on the first significant move only.
            if (this._selectionDraggerRubberBand == null)
            {
                this._selectionDraggerRubberBand = new SelectionDraggerRubberBand(this._container);
            }

            // Rect built from two points spans them in any order, so dragging up or left from the
            // start still gives a valid rectangle.
            this._selectionDraggerRubberBand.Bounds = new Rect(this._startPoint, location);

            Mouse.Capture(this._container);

            // force scrollviewer to scroll if we are near the margin
            this._selectionDraggerRubberBand.BringIntoView(new Rect(location, new Size(1, 1)));
        }
    }
}
