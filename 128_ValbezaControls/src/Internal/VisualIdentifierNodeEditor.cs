/*
 * Draws an editing caret and a selection highlight over an identifier node, using the node's
 * per-glyph widths to convert glyph indices into x positions. The caret line and highlight
 * rectangle are own visual children; changing CaretPosition or CaretInsertionType invalidates
 * measure, and MeasureOverride recomputes the caret line before sizing. Highlight colour and
 * opacity are bound to application settings and reach the highlight brush through property-changed
 * callbacks. SetSelection and UnsetSelection set the highlight's x and width, which
 * ArrangeOverride then uses to place the rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using Pen = System.Windows.Media.Pen;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree.Navigation;
using Valbeza.Controls.Internal;
using Valbeza.Wpf;
using Size = System.Windows.Size;

namespace Valbeza.Controls.Internal
{
    internal class VisualIdentifierNodeEditor : VisualMathNodeEditor<VisualIdNode>, EquationEditor.View.IVisualIdNodeEditor
    {
        /// <summary>
        /// Caret whose Line is a visual child; its colour and blinking are driven by the base
        /// editor through the overrides below.
        /// </summary>
        private readonly Caret _caret = new Caret();
        private readonly Rectangle _highlightBox = new Rectangle();
        private Brush _highlightBrush = Brushes.Bisque;
        /// <summary>
        /// Left edge of the selection highlight in the node's coordinates, read by ArrangeOverride.
        /// </summary>
        private double _highlightX;

        /// <summary>
        /// Glyph index the caret sits before: 0 is before the first glyph. It must not exceed the
        /// node's glyph count, or summing widths indexes past the list.
        /// </summary>
        public static readonly DependencyProperty CaretPositionProperty =
            DependencyProperty.Register(nameof(CaretPosition), typeof(int), typeof(VisualIdentifierNodeEditor),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// NormalInsert uses the full-size caret metrics; any other value uses the subscript
        /// metrics.
        /// </summary>
        public static readonly DependencyProperty CaretInsertionTypeProperty =
            DependencyProperty.Register(nameof(CaretInsertionType), typeof(CaretInsertionTypes),
                typeof(VisualIdentifierNodeEditor),
                new FrameworkPropertyMetadata(CaretInsertionTypes.NormalInsert,
                    FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty CaretHighlightColorProperty =
            DependencyProperty.Register("CaretHighlightColor", typeof(Color),
                typeof(VisualIdentifierNodeEditor),
                new FrameworkPropertyMetadata(Color.Black,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnCaretHighlightColorChanged));

        public static readonly DependencyProperty CaretHighlightOpacityProperty =
            DependencyProperty.Register("CaretHighlightOpacity", typeof(double),
                typeof(VisualIdentifierNodeEditor),
                new FrameworkPropertyMetadata(1.0,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnCaretHighlightOpacityChanged));

        public VisualIdentifierNodeEditor(VisualIdNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
            BindProperties();
            HookupEvents();
            InitializeCaret();
            InitializeHighlightBox();
        }

        public int CaretPosition
        {
            get => (int)GetValue(CaretPositionProperty);
            set => SetValue(CaretPositionProperty, value);
        }

        public CaretInsertionTypes CaretInsertionType
        {
            get => (CaretInsertionTypes)GetValue(CaretInsertionTypeProperty);
            set => SetValue(CaretInsertionTypeProperty, value);
        }

        private void BindProperties()
        {
            // Keeps the highlight colour and opacity in step with the typeover colour and caret
            // highlight opacity settings.
            MathcadSettings.Instance.BindToSetting(this, CaretHighlightColorProperty, nameof(MathcadSettings.TypeoverColor));
            MathcadSettings.Instance.BindToSetting(this, CaretHighlightOpacityProperty,
                nameof(MathcadSettings.CaretHighlightOpacity));
        }

        private void HookupEvents()
        {
        }

        private void UnhookEvents()
        {
        }

        private void InitializeCaret()
        {
            AddVisualChild(_caret.Line);
        }

        /// <summary>
        /// The box starts at zero width so no highlight shows until SetSelection gives it a width.
        /// </summary>
        private void InitializeHighlightBox()
        {
            _highlightBox.BeginInit();
            _highlightBox.Fill = _highlightBrush;
            _highlightBox.Opacity = 0.4;
            _highlightBox.Width = 0; // initialize to zero, otherwise it will display incorrectly
            _highlightBox.EndInit();
            AddVisualChild(_highlightBox);
        }

        public override void Remove()
        {
            UnhookEvents();

            base.Remove();
        }

        /// <summary>
        /// Requires start &lt;= end, both within the glyph count: a negative width or an index past
        /// the widths list throws. E.g. widths [5, 7, 6], start 1, end 3 give x = 5 and width 18 -
        /// 5 = 13.
        /// </summary>
        public void SetSelection(int start, int end)
        {
            UpdateMeasure();
            _highlightX = GlyphIndexToX(start);
            _highlightBox.Width = GlyphIndexToX(end) - _highlightX;
        }

        public void UnsetSelection()
        {
            _highlightX = 0;
            _highlightBox.Width = 0;
        }

        /// <summary>
        /// Picks the read-write or read-only caret colour from settings.
        /// </summary>
        public void SetCaretType(bool isReadWrite)
        {
            if ( isReadWrite )
                _caret.Color = MathcadSettings.Instance.CaretColor;
            else
                _caret.Color = MathcadSettings.Instance.ReadOnlyCaretColor;
        }

        protected override void OnCaretColorChanged(Color color)
        {
            _caret.Color = color;
        }

        protected override void UpdateCaretBlinking()
        {
            _caret.Blink = Blink;
        }

        /// <summary>
        /// Sums the widths of the glyphs before index: index 0 gives 0, and widths [5, 7, 6] with
        /// index 2 give 12.
        /// </summary>
        private double GlyphIndexToX(int index)
        {
            double x = 0;
            var widths = EditNode.CharacterWidths;
            for( int i = 0; i < index; ++i )
            {
                x += widths[i];
            }
            return x;
        }

        /// <summary>
        /// Builds a vertical caret line at the glyph's x, from the chosen top offset down by the
        /// matching caret height; e.g. normal offset 2 and height 24 give a line from y 2 to 26.
        /// </summary>
        private void UpdateCaretPosition()
        {
            var x = GlyphIndexToX(CaretPosition);
            var top = CaretInsertionType == CaretInsertionTypes.NormalInsert
                ? EditNode.CaretNormalOffset
                : EditNode.CaretSubscriptOffset;
            var bottom = top + (CaretInsertionType == CaretInsertionTypes.NormalInsert
                ? EditNode.CaretNormalHeight
                : EditNode.CaretSubscriptHeight);
            _caret.Line.BeginInit();
            _caret.Line.X1 = x;
            _caret.Line.Y1 = top;
            _caret.Line.X2 = x;
            _caret.Line.Y2 = bottom;
            _caret.Line.EndInit();
        }

        private void UpdateMeasure()
        {
            UpdateCaretPosition();
        }

        /// <summary>
        /// Size is the node's desired size inflated on each side horizontally by the wider of caret
        /// line and highlight, and by 2 vertically; e.g. node 40x20, caret width 1 and highlight 13
        /// give 66x24.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            UpdateCaretPosition();
            _caret.Line.Measure(constraint);
            // The highlight takes the caret line's measured height so both cover the same vertical
            // span.
            _highlightBox.Height = _caret.Line.DesiredSize.Height;
            Rect MathNodeBounds = new Rect(EditNode.DesiredSize);
            MathNodeBounds.Inflate(Math.Max(_caret.Line.DesiredSize.Width, _highlightBox.Width), 2.0);
            return MathNodeBounds.Size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The caret line is arranged over the whole area because its X and Y coordinates
            // already carry its position.
            _caret.Line.Arrange(new Rect(finalSize));
            _highlightBox.Arrange(new Rect(new Point(_highlightX, 0), new Size(_highlightBox.Width, _highlightBox.Height)));
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// A transparent fill, unlike a null brush, makes the node's area hit-testable so mouse
        /// input over it reaches this editor.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Draw (transparent) background
            drawingContext.DrawRectangle(Brushes.Transparent, null,
                new Rect(EditNode.DesiredSize));
        }

        protected void OnEditNodeMouseMove(object sender, MouseEventArgs e)
        {
            // Drags are forwarded only while the edit node holds mouse capture, with coordinates
            // relative to the edit node.
            if ( Mouse.Captured == EditNode )
            {
                var position = e.GetPosition(EditNode);
                FireLeftButtonDrag(position.X, position.Y);
                e.Handled = true;
            }
        }

        protected void OnEditNodeMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks are forwarded, using coordinates relative to this editor; double
            // clicks fall through unhandled.
            if ( e.ClickCount == 1 )
            {
                var position = e.GetPosition(this);
                FireLeftButtonDown(position.X, position.Y);
                e.Handled = true;
            }
        }

        protected void OnEditNodeMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            // Releasing capture ends any drag, since the move handler checks for capture.
            Mouse.Capture(null);
        }

        private void OnHighlightColorChanged(Color color)
        {
            _highlightBrush = _highlightBrush.ChangeBrushColor(color);
        }

        private void OnHighlightOpacityChanged(double opacity)
        {
            _highlightBrush.Opacity = opacity;
        }

        /// <summary>
        /// Static DP callbacks route the new value to the instance that changed.
        /// </summary>
        private static void OnCaretHighlightColorChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((VisualIdentifierNodeEditor)d).OnHighlightColorChanged((Color)e.NewValue);
        }

        private static void OnCaretHighlightOpacityChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((VisualIdentifierNodeEditor)d).OnHighlightOpacityChanged((double)e.NewValue);
        }
    }
}
