/*
 * Wraps an input control node in a blinking border and a caret line that shows whether the caret
 * sits beside the control or inside it. Setting CaretState moves keyboard focus into the control
 * for Root or Final and leaves it for Initial or Past, then shows the caret line only in the
 * outside states and calls UpdateCaretBlinking, which shows the border instead whenever the caret
 * line is hidden. The constructors create the border and caret, add them as visual children and
 * only then call base.Add, while the Add override stays empty. Layout widens the node by two
 * pixels so the border sits one pixel right and the caret can stand at either edge.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Valbeza.Controls.Core;
using Valbeza.Controls.InputControls;
using Valbeza.Controls.Internal;
using Valbeza.EquationEditor.Tree.Navigation;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;
using Color = System.Drawing.Color;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Valbeza.Controls.Internal
{
    internal class VisualInputControlEditor : VisualMathNodeEditor<VisualInputControlNode>, EquationEditor.View.IVisualInputControlEditor
    {
        /// <summary>
        /// Change callback runs OnCaretStateChanged, so every state change updates focus, caret
        /// visibility and blinking.
        /// </summary>
        public static DependencyProperty CaretStateProperty = DependencyProperty.Register(
            nameof(CaretState), typeof(CaretStateValues), typeof(VisualInputControlEditor),
            new FrameworkPropertyMetadata(CaretStateValues.Initial,
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender,
                HandleCaretPositionChanged));

        private readonly Caret _caret;
        private readonly Border _border;
        private double BORDER_THICKNESS = 1;

        public VisualInputControlEditor(VisualInputControlNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
            _caret = new Caret();
            _border = new Border
            {
                BorderThickness = new Thickness(BORDER_THICKNESS),
                BorderBrush = _caret.Color.CreateSolidWpfBrush()
            };

            VisualChildren.Add(_border);
            VisualChildren.Add(_caret.Line);

            BindToSettings();
            base.Add();
        }

        public VisualInputControlEditor(VisualInputControlNode editNode, FrameworkElement adornedElement, VisualMathRegionNode region)
            : base(editNode, adornedElement, region)
        {
            _caret = new Caret();
            _border = new Border
            {
                BorderThickness = new Thickness(BORDER_THICKNESS),
                BorderBrush = _caret.Color.CreateSolidWpfBrush()
            };

            VisualChildren.Add(_border);
            VisualChildren.Add(_caret.Line);

            BindToSettings();
            base.Add();
        }

        public EquationEditor.View.CaretStateValues CaretState
        {
            get => (EquationEditor.View.CaretStateValues)GetValue(CaretStateProperty);
            set => SetValue(CaretStateProperty, value);
        }

        protected override void Add()
        {
            // Suppresses the call from the base constructor; the constructor calls base.Add once the caret
            // has been created, so that it can be added to the visual children.
        }

        public override void Remove()
        {
            base.Remove();
            // The frame flag is cleared after removal so the node no longer reports an open editor
            // frame.
            this.EditNode.IsEditorFrameVisible = false;
        }

        protected override void OnCaretColorChanged(Color color)
        {
            // Border and caret share the caret colour so the frame and the caret line look alike.
            _border.BorderBrush = color.CreateSolidWpfBrush();
            _caret.Color = color;
        }

        /// <summary>
        /// Border and caret line alternate: with the caret line hidden the border shows and blinks,
        /// passing period 0 when Blink is off; with it shown the border is hidden. The node's
        /// IsEditorFrameVisible flag follows the border.
        /// </summary>
        protected override void UpdateCaretBlinking()
        {
            if ( DebugTools.DevAssert(_caret != null && _border != null, null).Failed )
                return;

            if ( _caret.Line.Visibility == Visibility.Hidden )
            {
                _border.Visibility = Visibility.Visible;
                var caretBlinkPeriod = 0;
                if ( Blink )
                    caretBlinkPeriod = GetCaretBlinkPeriod();

                this.EditNode.IsEditorFrameVisible = true;
                _border.Blink(caretBlinkPeriod);
            }
            else
            {
                _border.Visibility = Visibility.Hidden;
                this.EditNode.IsEditorFrameVisible = false;
            }
            _caret.Blink = Blink;
        }

        /// <summary>
        /// The border matches the node's size and the caret line spans the node's height at half
        /// its stroke thickness, so the whole stroke lies at x &gt;= 0. Two pixels are added to the
        /// width, e.g. a 50x20 node gives 52x20.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var size = EditNode.DesiredSize;

            _border.Width = size.Width;
            _border.Height = size.Height;
            _border.Measure(constraint);

            _caret.Line.BeginInit();
            _caret.Line.X1 = _caret.Line.StrokeThickness / 2;
            _caret.Line.X2 = _caret.Line.StrokeThickness / 2;
            _caret.Line.Y1 = 0;
            _caret.Line.Y2 = size.Height;
            _caret.Line.EndInit();

            _caret.Line.Measure(constraint);

            size.Width += 2;
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Past puts the caret at the right edge (x 51 for a 52-wide editor); every other state
            // puts it at the left edge.
            var position = CaretState == CaretStateValues.Past ? finalSize.Width - 1 : 0;
            _caret.Line.Arrange(new Rect(new Point(position, 0), _caret.Line.DesiredSize));

            // The border is placed one pixel in from the left, inside the two extra pixels added
            // during measure.
            _border.Arrange(new Rect(new Point(1, 0), _border.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            // Account for the border around the control that was added to make it stand out.
            return WpfUtils.GroupTransformsAsFrozen(new TranslateTransform(-1, 0), base.GetDesiredTransform(transform));
        }

        protected static void HandleCaretPositionChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualInputControlEditor)d).OnCaretStateChanged();
        }

        /// <summary>
        /// Root enters the control from the left and Final from the right; Initial and Past keep
        /// focus outside. Any other value fails an assertion and navigates with None, which moves
        /// no focus.
        /// </summary>
        protected virtual void OnCaretStateChanged()
        {
            switch ( CaretState )
            {
                case CaretStateValues.Root:
                    EditNode.NavigateInto(Direction.Left);
                    break;
                case CaretStateValues.Final:
                    EditNode.NavigateInto(Direction.Right);
                    break;
                case CaretStateValues.Initial:
                    break;
                case CaretStateValues.Past:
                    break;
                default:
                    DebugTools.FailAssertion("unexpected Caret State");
                    EditNode.NavigateInto(Direction.None);
                    break;
            }

            // The caret line shows only outside the control; inside, it is hidden and
            // UpdateCaretBlinking shows the border instead.
            _caret.Line.Visibility = (CaretState == CaretStateValues.Initial || CaretState == CaretStateValues.Past)
                ? Visibility.Visible
                : Visibility.Hidden;
            UpdateCaretBlinking();
        }
    }
}
