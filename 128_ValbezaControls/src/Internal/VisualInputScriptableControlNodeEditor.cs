/*
 * Frames a scriptable input control while it is being edited and draws a vertical caret beside it.
 * The editor is two units wider than the node. The caret sits at x = 0 until CaretState is Past,
 * and then at the right edge. The border, sized to the node, is inset by one unit between those
 * two positions. A change of caret colour recolours both the caret and the border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;
using Color = System.Drawing.Color;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// The editor of a scriptable input control in the math: a frame around the control and the
    /// caret on its left, or its right once the caret is past it.
    /// </summary>
    internal class VisualInputScriptableControlNodeEditor : VisualMathNodeEditor<VisualMathNode>, IVisualInputControlEditor
    {
        /// <summary>
        /// AffectsArrange lets a change of caret state move the caret without a new measure.
        /// </summary>
        public static readonly DependencyProperty CaretStateProperty = DependencyProperty.Register(
            nameof(CaretState), typeof(CaretStateValues), typeof(VisualInputScriptableControlNodeEditor),
            new FrameworkPropertyMetadata(CaretStateValues.Initial, FrameworkPropertyMetadataOptions.AffectsArrange));

        private readonly Caret _caret = new Caret();
        private readonly Border _border;

        public VisualInputScriptableControlNodeEditor(VisualMathNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
            // The frame starts in the caret's colour, and OnCaretColorChanged keeps the two
            // matching afterwards.
            _border = new Border { BorderThickness = new Thickness(1), BorderBrush = _caret.Color.CreateSolidWpfBrush() };
            VisualChildren.Add(_border);
            VisualChildren.Add(_caret.Line);
            BindToSettings();
        }

        public CaretStateValues CaretState
        {
            get => (CaretStateValues)GetValue(CaretStateProperty);
            set => SetValue(CaretStateProperty, value);
        }

        protected override void OnCaretColorChanged(Color color)
        {
            _border.BorderBrush = color.CreateSolidWpfBrush();
            _caret.Color = color;
        }

        protected override void UpdateCaretBlinking()
        {
            _caret.Blink = Blink;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Uses the edited node's last measured size, so the node must be measured before the
            // editor.
            var size = EditNode.DesiredSize;
            _border.Width = size.Width;
            _border.Height = size.Height;
            _border.Measure(constraint);
            // Placing the line at half its stroke thickness keeps the whole stroke at x ≥ 0.
            _caret.Line.X1 = _caret.Line.X2 = _caret.Line.StrokeThickness / 2;
            _caret.Line.Y1 = 0;
            _caret.Line.Y2 = size.Height;
            _caret.Line.Measure(constraint);
            // The two extra units leave room for the caret beside the framed node.
            return new Size(size.Width + 2, size.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // For a node 40 wide the editor is 42 wide, so a Past caret is arranged at x = 41.
            var position = CaretState == CaretStateValues.Past ? finalSize.Width - 1 : 0;
            _caret.Line.Arrange(new Rect(new Point(position, 0), _caret.Line.DesiredSize));
            _border.Arrange(new Rect(new Point(1, 0), _border.DesiredSize));
            return finalSize;
        }
    }

    /// <summary>
    /// The editor of a binary operator whose operands wrap over several lines.
    /// </summary>
    internal class VisualBinaryWrappOperatorNodeEditor : VisualBinaryOperatorNodeEditor, IVisualMultiLineWrappingBinaryOperatorNodeEditor
    {
        /// <summary>
        /// Accepts only a multi-line wrapping node and hands it to the binary-operator editor base.
        /// </summary>
        public VisualBinaryWrappOperatorNodeEditor(VisualMultiLineWrappingBinaryOperatorNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
        }
    }
}
