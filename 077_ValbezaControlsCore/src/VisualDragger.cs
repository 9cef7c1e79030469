using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valbeza.Controls.Core
{
    public delegate void VisualDragEventHandler(object sender, DragEventArgs e);

    /// <summary>
    /// A grip the user drags with the left button: it captures the mouse, raises DragStart, then
    /// Drag with the offset from the start point (in the reference element's space) at each move,
    /// and DragEnd when the button is released.
    /// </summary>
    public class VisualDragger : ContentControl
    {
        public static readonly RoutedEvent DragStartEvent = EventManager.RegisterRoutedEvent(
            "DragStart", RoutingStrategy.Bubble, typeof(MouseEventHandler), typeof(VisualDragger));

        public static readonly RoutedEvent DragEvent = EventManager.RegisterRoutedEvent(
            "Drag", RoutingStrategy.Bubble, typeof(VisualDragEventHandler), typeof(VisualDragger));

        public static readonly RoutedEvent DragEndEvent = EventManager.RegisterRoutedEvent(
            "DragEnd", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(VisualDragger));

        public static void AddDragStartHandler(DependencyObject element, MouseEventHandler handler)
        {
            ((UIElement)element).AddHandler(DragStartEvent, handler);
        }

        public static void RemoveDragStartHandler(DependencyObject element, MouseEventHandler handler)
        {
            ((UIElement)element).RemoveHandler(DragStartEvent, handler);
        }

        public static void AddDragHandler(DependencyObject element, VisualDragEventHandler handler)
        {
            ((UIElement)element).AddHandler(DragEvent, handler);
        }

        public static void RemoveDragHandler(DependencyObject element, VisualDragEventHandler handler)
        {
            ((UIElement)element).RemoveHandler(DragEvent, handler);
        }

        public static void AddDragEndHandler(DependencyObject element, RoutedEventHandler handler)
        {
            ((UIElement)element).AddHandler(DragEndEvent, handler);
        }

        public static void RemoveDragEndHandler(DependencyObject element, RoutedEventHandler handler)
        {
            ((UIElement)element).RemoveHandler(DragEndEvent, handler);
        }

        public DraggingDirection Direction { get; set; }

        /// <summary>
        /// The element whose coordinates the drag is measured in; the dragger itself when unset.
        /// </summary>
        public IInputElement ReferenceElement { get; set; }

        /// <summary>
        /// The element the drag resizes.
        /// </summary>
        public UIElement DraggedElement { get; set; }

        public Point DragStartPoint { get; private set; }

        public bool IsDragging { get; private set; }

        /// <summary>
        /// Measures the rest of the drag from a new start point.
        /// </summary>
        public void ResetDrag(Point startPoint)
        {
            DragStartPoint = startPoint;
        }

        private IInputElement Reference => ReferenceElement ?? this;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!CaptureMouse())
            {
                return;
            }
            IsDragging = true;
            DragStartPoint = e.GetPosition(Reference);
            RaiseEvent(new MouseEventArgs(e.MouseDevice, e.Timestamp) { RoutedEvent = DragStartEvent, Source = this });
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsDragging)
            {
                RaiseEvent(new DragEventArgs(DragEvent, e.GetPosition(Reference) - DragStartPoint) { Source = this });
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsDragging)
            {
                IsDragging = false;
                ReleaseMouseCapture();
                RaiseEvent(new RoutedEventArgs(DragEndEvent, this));
                e.Handled = true;
            }
        }
    }
}
