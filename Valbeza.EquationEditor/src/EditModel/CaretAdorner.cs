using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Valbeza;

namespace Valbeza.EquationEditor.EditModel
{
    /// <summary>
    /// The caret beside a node being edited: a vertical line on the node's left or right side, in
    /// the node's adorner layer. A read-only equation shows it in another colour.
    /// </summary>
    public class CaretAdorner : Adorner
    {
        public static Brush ReadWriteBrush { get; set; } = Brushes.Blue;

        public static Brush ReadOnlyBrush { get; set; } = Brushes.Gray;

        private readonly AdornerLayer _layer;
        private Brush _brush = ReadWriteBrush;

        public CaretAdorner(UIElement adornedElement, Direction caretSide)
            : base(adornedElement)
        {
            CaretSide = caretSide;
            IsHitTestVisible = false;
            _layer = AdornerLayer.GetAdornerLayer(adornedElement);
            _layer?.Add(this);
        }

        public Direction CaretSide { get; }

        public void SetCaretType(bool isReadWrite)
        {
            _brush = isReadWrite ? ReadWriteBrush : ReadOnlyBrush;
            InvalidateVisual();
        }

        public void Remove()
        {
            _layer?.Remove(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var size = AdornedElement.RenderSize;
            double x = CaretSide == Direction.Right ? size.Width : 0;
            drawingContext.DrawLine(new Pen(_brush, 1), new Point(x, 0), new Point(x, size.Height));
        }
    }
}
