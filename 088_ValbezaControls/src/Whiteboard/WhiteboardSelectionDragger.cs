/*
 * Drives a rubber-band selection. The constructor hooks the container's mouse events and captures
 * the mouse. Moves past a significance threshold draw a band from the start point and scroll it
 * into view. Mouse-up unhooks the handlers, removes the band and raises DragDone with the dragged
 * rectangle. Each instance serves one drag.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Whiteboard
{
    internal class WhiteboardSelectionDragger
    {
        private readonly WhiteboardControl _container;
        private readonly Point _startPoint;

        private SelectionDraggerRubberBand _selectionDraggerRubberBand;
        public event Action<Rect> DragDone;

        public WhiteboardSelectionDragger(WhiteboardControl container, Point startPosition)
        {
            _container = container;
            _startPoint = startPosition;

            _container.MouseMove += MouseMove;
            _container.MouseUp += MouseUp;
            Mouse.Capture(_container);
        }

        private void MouseUp(object sender, MouseButtonEventArgs e)
        {
            MouseUp(e.GetPosition(_container));
        }

        private void MouseMove(object sender, MouseEventArgs e)
        {
            MouseMove(e.GetPosition(_container));
        }

        private void MouseUp(Point location)
        {
            _container.MouseMove -= MouseMove;
            _container.MouseUp -= MouseUp;

            if (_selectionDraggerRubberBand != null)
            {
                _selectionDraggerRubberBand.Remove();
            }

            // Raised even when no band was drawn, so a plain click reports the rect from the start
            // point to the release point.
            DragDone(new Rect(_startPoint, location));
            Mouse.Capture(null);
        }

        internal void MouseMove(Point location)
        {
            // Small jitter near the start neither creates the band nor changes its bounds.
            if (!WpfUtils.IsSignificantMouseMove(_startPoint, location))
            {
				return;
			}

			// When the drag starts, create a rubber band and place it on top of the whiteboard.
			if (_selectionDraggerRubberBand == null)
			{
				_selectionDraggerRubberBand = new SelectionDraggerRubberBand(_container);
            }

			// A Rect built from two points spans both, so dragging up or left still gives a
			// positive size.
			_selectionDraggerRubberBand.Bounds = new Rect(_startPoint, location);
            Mouse.Capture(_container);
            _selectionDraggerRubberBand.BringIntoView(new Rect(location, new Size(1,1)));
        }
    }
}
