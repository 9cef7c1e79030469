/*
 * Drives a drag resize of one element inside a container, either from live mouse events or, when
 * automation is set, from ResizeBy and ResizeEnd calls. The constructor marks the element as
 * resizing and, without automation, subscribes to the container's mouse move and up events and
 * captures the mouse. Each move scrolls the point into view, raises DragProgress and resizes the
 * element by the offset from the start point, with both points measured in element coordinates. On
 * release, ResizeEnd applies a final resize, raises DragDone for the three handled modes and
 * clears the resizing flag; the mouse path then unhooks the handlers and releases capture.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Internal Resizer class
    /// </summary>
    internal class WorksheetDragResizer : ItemResizerBase, IResizer
    {
        private readonly DragMode
            _mode;

        private readonly FrameworkElement
            _container;

        /// <summary>
        /// Held in container coordinates and converted to element coordinates on each use, so the
        /// start is recomputed against the element's current transform.
        /// </summary>
        private readonly Point _startPoint;

        /// <summary>
        /// Both events start with empty handlers, so they can be raised without a null check.
        /// </summary>
        public event Action<Size, Size, DragMode> DragDone = (b, d, e) => { };

        public event Action<Point> DragProgress = b => { };

        public WorksheetDragResizer(FrameworkElement container, Point startPosition, DragMode mode, FrameworkElement elementToResize, bool preserveAspectRatio, bool automation) : base(elementToResize, preserveAspectRatio)
        {
            _container = container;
            _mode = mode;
            _startPoint = startPosition;
            ResizableElementAttachedProperties.SetIsResizing(elementToResize, true);

            // With automation no mouse hooks are set, and the caller must drive the resize through
            // ResizeBy and then ResizeEnd.
            if (!automation)
                HookupMouseEvents();
        }

        private void HandleResizeEnd(Point location)
        {
            var offsetFromStart = OffsetTo(location);

            // Any other mode does nothing here, so DragDone is not raised for it.
            switch (_mode)
            {
                case DragMode.SplitResizeHorizontal:
                    HandleMouseUp(offsetFromStart, true, false);
                    break;
                case DragMode.SplitResizeVertical:
                    HandleMouseUp(offsetFromStart, false, true);
                    break;
                case DragMode.DiagonalResize:
                    HandleMouseUp(offsetFromStart, true, true);
                    break;
            }
        }

        private void HandleResizeInProgress(Point location)
        {
            var offsetFromStart = OffsetTo(location);

            switch (_mode)
            {
                case DragMode.SplitResizeHorizontal:
                    Mouse.SetCursor(Cursors.SizeWE);
                    ResizeElementBasedOnOffset(ElementToResize, offsetFromStart, true, false, true);
                    break;
                case DragMode.DiagonalResize:
                    Mouse.SetCursor(Cursors.SizeNWSE);
                    ResizeElementBasedOnOffset(ElementToResize, offsetFromStart, true, true, true);
                    break;
                case DragMode.SplitResizeVertical:
                    Mouse.SetCursor(Cursors.SizeNS);
                    ResizeElementBasedOnOffset(ElementToResize, offsetFromStart, false, true, true);
                    break;
            }
        }

        private void HookupMouseEvents()
        {
            _container.MouseMove += MouseMove;
            _container.MouseUp += MouseUp;
            Mouse.Capture(_container);
        }

        private void UnhookMouseEvents()
        {
            _container.MouseMove -= MouseMove;
            _container.MouseUp -= MouseUp;
            Mouse.Capture(null);

            // If IsBringToView was left false, it is forced back to true, and debug builds also
            // report a failed assertion.
            if (AttachedProperties.GetIsBringToView(ElementToResize) == false)
            {
                AttachedProperties.SetIsBringToView(ElementToResize, true);

                if (Valbeza.DebugTools.IsDebug)
                    DebugTools.FailAssertion($@"IsBringToView is expected to be true for item: {ElementToResize.GetType().Name}");
            }
        }


        private void MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The final resize and DragDone run before the handlers are removed and capture is
            // released.
            ResizeEnd(e.GetPosition(_container));
            UnhookMouseEvents();
        }

        public void ResizeEnd(Point currentPosition)
        {
            HandleResizeEnd(currentPosition);
            ResizableElementAttachedProperties.SetIsResizing(ElementToResize, false);
        }

        public Point ResizeBy(Vector offset)
        {
            // The offset is applied in element coordinates. For example, a start of (10,10) with
            // offset (5,0) gives (15,10), which is then mapped to the container and fed through
            // the same path as a real mouse move.
            var elementCoordinates = StartPointInElementCoordinates;
            var containerCoordinates = ElementToResize.TransformToAncestor(_container).Transform(elementCoordinates + offset);
            MouseMove(containerCoordinates);
            // The returned container point can be passed to ResizeEnd to finish the automated
            // drag.
            return containerCoordinates;
        }

        private Point StartPointInElementCoordinates => TransformToElement(_startPoint);

        private Point TransformToElement(Point point)
        {
            // When the container is not an ancestor, both points map to the origin, so OffsetTo
            // yields a zero vector and the resize has no offset.
            if (_container.IsAncestorOf(ElementToResize))
                return _container.TransformToDescendant(ElementToResize).Transform(point);
            
            return (new Point(0, 0));
        }

        private void MouseMove(object sender, MouseEventArgs e)
        {
            var currentPoint = e.GetPosition(_container);
            MouseMove(currentPoint);
        }

        private void MouseMove(Point currentPoint)
        {
            // A zero-size rectangle at the point makes the container scroll just enough to keep
            // the cursor visible.
            _container.BringIntoView(new Rect(currentPoint, new Size()));
            DragProgress(currentPoint);
            HandleResizeInProgress(currentPoint);
        }

        private Vector OffsetTo(Point p)
        {
            // For example, a start of (20,30) and a current point of (50,30) in element
            // coordinates give an offset of (30,0).
            return TransformToElement(p) - StartPointInElementCoordinates;
        }

        private void HandleMouseUp(Vector offset, bool changeWidth, bool changeHeight)
        {
            ResizeElementBasedOnOffset(ElementToResize, offset, changeWidth, changeHeight, false);

            // Auto dimensions are reported as NaN, which is how WPF represents an automatic Width
            // or Height.
            var size1 = new Size(WidthIsAuto ? Double.NaN : OriginalWidth, HeightIsAuto ? Double.NaN : OriginalHeight);

            // This size is read after the final resize above, so it is the element's new size.
            var size2 = new Size(ElementToResize.Width, ElementToResize.Height);
            DragDone(size1, size2, _mode);

        }
    }
}
