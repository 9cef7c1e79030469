/*
 * Resizes a whiteboard element by dragging one edge or corner. When run interactively it hooks the
 * container's MouseMove and MouseUp and captures the mouse. Each move records the pointer,
 * schedules a throttled scroll toward it, and hands an offset to the handler for the current mode,
 * which resizes live through the base class. On mouse-up, capture is released and ResizeEnd
 * applies the final size and raises DragDone with the old and new sizes. Offsets are measured in
 * the element's coordinates from the drag start. In automation mode no events are hooked: ResizeBy
 * drives the moves and the caller ends the drag with ResizeEnd.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Whiteboard
{
    internal class WhiteboardItemResizer : ItemResizerBase, IResizer
    {
        private readonly DragMode _mode;
        private readonly FrameworkElement _container;
        private Point _startPoint;
        /// <summary>
        /// Last pointer position in container coordinates; EndCaptureEvents uses it for the final
        /// size.
        /// </summary>
        private Point _currentPoint;
        /// <summary>
        /// Guards StartCaptureEvents and EndCaptureEvents so the handlers are added and removed
        /// once per drag.
        /// </summary>
        private bool _started;
        private System.Windows.Threading.DispatcherTimer _bringIntoViewDispatcherTimer;
        /// <summary>
        /// Point to scroll into view when the pending timer tick fires; it is set only when the
        /// timer starts, not on every move.
        /// </summary>
        private Point _pt;

        public delegate void ResizeEndHandler(Point endPoint);
        /// <summary>
        /// Raised from HandleMouseUp with the size before the drag (NaN for a dimension that was
        /// auto), the size after, the two auto flags and the drag mode.
        /// </summary>
        public event Action<Size, Size, bool, bool, DragMode> DragDone;

        public delegate void ResizeProgressHandler(Point endPoint);

        /// <summary>
        /// Marks the element as resizing at once; with automation true, no mouse events are hooked
        /// and the mouse is not captured.
        /// </summary>
        public WhiteboardItemResizer(FrameworkElement container, Point startPosition, DragMode mode, FrameworkElement elementToResize, bool preserveAspectRatio, bool automation)
            : base(elementToResize, preserveAspectRatio)
        {
            _container = container;
            _mode = mode;
            _startPoint = startPosition;
            _currentPoint = startPosition;
            _started = false;
            ResizableElementAttachedProperties.SetIsResizing(ElementToResize, true);
            if (!automation)
            {
                StartCaptureEvents(_startPoint);
            }
        }

        /// <summary>
        /// Left mode has no mouse-up action, so it only clears IsResizing and raises no DragDone;
        /// its width and translation stay as the last move left them. Unknown modes assert and
        /// return before anything is cleared.
        /// </summary>
        public void ResizeEnd(Point location)
        {
            Action<Vector, FrameworkElement> action;
            switch (_mode)
            {
                case DragMode.ResizeLeft:
                    action = null;
                    break;
                case DragMode.ResizeRight:
                    action = MouseUpResizeRightMode;
                    break;
                case DragMode.ResizeBottom:
                    action = MouseUpResizeBottomMode;
                    break;
                case DragMode.ResizeBottomRight:
                    action = MouseUpResizeBottomRightMode;
                    break;
                default:
                    DebugTools.DevAssert(false, null);
				    return;
            }
            var offset = OffsetTo(location);
            if (action != null)
            {
                action(offset, ElementToResize);
            }
            ResizableElementAttachedProperties.SetIsResizing(ElementToResize, false);
        }

        /// <summary>
        /// Modes not listed here are ignored.
        /// </summary>
        internal void MouseMove(Point location)
        {
            var offset = OffsetTo(location);            
            switch (_mode)
            {
                case DragMode.ResizeLeft:
                    MouseMoveResizeLeftMode(offset, ElementToResize);
                    break;
                case DragMode.ResizeRight:
                    MouseMoveResizeRightMode(offset, ElementToResize);
                    break;
                case DragMode.ResizeBottom:
                    MouseMoveResizeBottomMode(offset, ElementToResize);
                    break;
                case DragMode.ResizeBottomRight:
                    MouseMoveResizeBottomRightMode(offset, ElementToResize);
                    break;
            }
        }

        /// <summary>
        /// start capturing the resizing dragging events
        /// </summary>
        public void StartCaptureEvents(Point startPoint)
        {
            if(_started)
            {
                return;
            }

            _started = true;
            _startPoint = startPoint;
            _container.MouseMove += MouseMove;
            _container.MouseUp += MouseUp;
            Mouse.Capture(_container);
        }

        /// <summary>
        /// end capturing the resizing dragging events
        /// </summary>
        public void EndCaptureEvents()
        {
            if(!_started)
            {
                return;
            }

            _started = false;
            Mouse.Capture(null);
            _container.MouseMove -= MouseMove;
            _container.MouseUp -= MouseUp;

            // setting false to false will not notify and the BringIntoViewWhenProcessIsIdle won't get called
            // preventing the item from being scrolled into view. 
            // we need it to bring the results back into view when the c2exp task is completed. 
            if (!AttachedProperties.GetIsBringToView(ElementToResize))
            {
                AttachedProperties.SetIsBringToView(ElementToResize, true);
                if (DebugTools.IsDebug)
                {
                    DebugTools.FailAssertion("IsBringToView is expected to be true for item: " + ElementToResize.GetType().Name);
                }
            }

            // Applies the final size at the last recorded pointer, after capture and the handlers
            // are released.
            ResizeEnd(_currentPoint);
        }

        private void MouseUp(object sender, MouseButtonEventArgs e)
        {
            _currentPoint = e.GetPosition(_container);
            EndCaptureEvents();
        }

        private void MouseMove(object sender, MouseEventArgs e)
        {
            _currentPoint = e.GetPosition(_container);
            NotifyResizeProgress(_currentPoint);
        }

        private void NotifyResizeProgress(Point pt)
        {
            // Throttles scrolling. The first move starts a 25 ms background timer and stores its
            // point; later moves while the timer runs still resize but don't update the point.
            // Moves at 0, 10 and 20 ms scroll once, toward the 0 ms point.
            if (_bringIntoViewDispatcherTimer == null)
            {
                _bringIntoViewDispatcherTimer = new System.Windows.Threading.DispatcherTimer(new TimeSpan(0, 0, 0, 0, 25), System.Windows.Threading.DispatcherPriority.Background, BringIntoViewCallback, _container.Dispatcher);
                _pt = pt;
                _bringIntoViewDispatcherTimer.Start();
            }
            else if (!_bringIntoViewDispatcherTimer.IsEnabled)
            {
                _pt = pt;
                _bringIntoViewDispatcherTimer.Start();
            }

            MouseMove(pt);
        }

        private void BringIntoViewCallback(object sender, EventArgs e)
        {
            // Scrolls a zero-size rect at the stored point into view, then stops the timer so the
            // next move can restart it.
            _container.BringIntoView(new Rect(_pt, new Size()));
            _bringIntoViewDispatcherTimer.Stop();
        }

        private Vector OffsetTo(Point point)
        {
            // Example with a plain translation: a start of (100,50) and an element origin of
            // (80,40) give a start of (20,10) in element space. A pointer at (130,60) maps to
            // (50,20), so the offset is (30,10).
            return TransformToElement(point) - StartPointInElementCoordinates;
        }

        private void MouseUpResizeRightMode(Vector offset, FrameworkElement element)
        {
            HandleMouseUp(element, offset, true, false);
        }

        private void MouseMoveResizeRightMode(Vector offset, FrameworkElement element)
        {
            Mouse.SetCursor(Cursors.SizeWE);
            // resizeInProgress is true only when the container is an ICollapsibleAreaControl and
            // the element is a scriptable IEquationControl.
            HandleMouseMove(element, offset, true, false, 
                _container is ICollapsibleAreaControl && element is IEquationControl &&
                ((IEquationControl) element).IsScriptableControl);
        }

        private void MouseUpResizeBottomMode(Vector offset, FrameworkElement element)
        {
            HandleMouseUp(element, offset, false, true);
        }

        private void MouseMoveResizeBottomMode(Vector offset, FrameworkElement element)
        {
            Mouse.SetCursor(Cursors.SizeNS);
            HandleMouseMove(element, offset, false, true,
                _container is ICollapsibleAreaControl && element is IEquationControl &&
                ((IEquationControl)element).IsScriptableControl);
        }

        private void MouseUpResizeBottomRightMode(Vector offset, FrameworkElement element)
        {
            HandleMouseUp(element, offset, true, true);
        }

        private void MouseMoveResizeBottomRightMode(Vector offset, FrameworkElement element)
        {
            Mouse.SetCursor(Cursors.SizeNWSE);
            HandleMouseMove(element, offset, true, true,
                _container is ICollapsibleAreaControl && element is IEquationControl &&
                ((IEquationControl)element).IsScriptableControl);
        }

        private double ResizeLeft(Vector offset, FrameworkElement fe)
        {
            // Dragging the left edge right (positive X) shrinks the width, clamped at MinWidth.
            // The returned shift keeps the right edge fixed. OriginalWidth 200 and offset.X 30
            // give width 170 and shift 30; with MinWidth 180 they give width 180 and shift 20;
            // offset.X -50 gives width 250 and shift -50.
            double width = Math.Max(OriginalWidth - offset.X, fe.MinWidth);
            double newOffset = OriginalWidth - width;

            fe.Width = width;
            return newOffset;
        }

        private void MouseMoveResizeLeftMode(Vector offset, FrameworkElement element)
        {
            Mouse.SetCursor(Cursors.SizeWE);
            var xOffset = ResizeLeft(offset, element);
            // The left edge moves by a render translation rather than by a layout change.
            element.RenderTransform = new TranslateTransform(xOffset, 0);
        }

        /// <summary>
        /// Maps start plus offset from element to container coordinates, so MouseMove, which maps
        /// back, sees exactly this offset. Returns the container point it used.
        /// </summary>
        public Point ResizeBy(Vector offset)
        {
            Point startPoint = StartPointInElementCoordinates;
            Point newPoint = ElementToResize.TransformToAncestor(_container).Transform(startPoint + offset);
            MouseMove(newPoint);
            return newPoint;
        }

        private Point StartPointInElementCoordinates
        {
            get
            {
                return TransformToElement(_startPoint);
            }
        }
        private Point TransformToElement(Point containerPoint)
        {
            // If the element isn't under the container, both points map to (0,0), so the offset is
            // zero and no resize happens.
            if (_container.IsAncestorOf(ElementToResize))
            {
                return _container.TransformToDescendant(ElementToResize).Transform(containerPoint);
            }

            // Selector placed outside of container - resizing ignored
            return new Point();
        }

        private void HandleMouseUp(FrameworkElement element, Vector offset, bool changeWidth, bool changeHeight)
        {            
            ResizeElementBasedOnOffset(element, offset, changeWidth, changeHeight, false);
            // The final resize passes false for in-progress, and auto dimensions are reported as
            // NaN in the before size.
            var sizeBeforeResize = new Size(WidthIsAuto ? double.NaN : OriginalWidth, HeightIsAuto ? double.NaN : OriginalHeight);
            var sizeAfterResize = new Size(element.Width, element.Height);
            DragDone(sizeBeforeResize, sizeAfterResize, WidthIsAuto, HeightIsAuto, _mode);
        }

        private void HandleMouseMove(FrameworkElement element, Vector offset, bool changeWidth, bool changeHeight, bool resizeInProgress = false)
        {
            ResizeElementBasedOnOffset(element, offset, changeWidth, changeHeight, resizeInProgress);
        }
    }
}
