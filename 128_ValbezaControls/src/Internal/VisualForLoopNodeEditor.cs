/*
 * Draws the editing overlay for a for-loop node. Clones of the node's "for" and "in" operator
 * symbols are added as visual children, measured in MeasureOverride and placed in ArrangeOverride
 * at the positions the loop node reports. Changes to NodeSide, the caret color and the
 * CaretOpacity setting all go through UpdateOperatorSymbols. That method tints the clones with the
 * caret color, gives the clone on the active side full opacity and the other one the caret
 * opacity, and creates or removes rounded highlighters around the loop's operands. While the
 * clones are visible, the loop node's own operator symbols are hidden, and Remove brings them
 * back.
 */
using System.Windows;
using System.Windows.Media;
using JetBrains.Annotations;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    internal class VisualForLoopNodeEditor : VisualMathNodeEditor<VisualForLoopNode>, IVisualOutfixNodeEditor
    {
        #region Dependency Properties

        /// <summary>
        /// NodeSide chooses the emphasized side: Left favours the "for" clone, Right favours the
        /// "in" clone, and None hides the clones and drops the operand highlighters. The metadata
        /// flags AffectsArrange, and the callback reruns UpdateOperatorSymbols.
        /// </summary>
        public static readonly DependencyProperty NodeSideProperty =
            DependencyProperty.Register(
                nameof(NodeSide),
                typeof(Direction),
                typeof(VisualForLoopNodeEditor),
                new FrameworkPropertyMetadata(
                    Direction.None,
                    FrameworkPropertyMetadataOptions.AffectsArrange,
                    OnNodeSidePropertyChanged));

        private static void OnNodeSidePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VisualForLoopNodeEditor editor = (VisualForLoopNodeEditor) d;
            editor.OnNodeSideChanged((Direction) e.NewValue);
        }

        /// <summary>
        /// BindToSettings binds this to the CaretHighlightOpacity setting; the value becomes the
        /// opacity of the clone on the side that is not active.
        /// </summary>
        public static readonly DependencyProperty CaretOpacityProperty =
            DependencyProperty.Register(
                nameof(CaretOpacity),
                typeof(double),
                typeof(VisualForLoopNodeEditor),
                new FrameworkPropertyMetadata(OnCaretOpacityPropertyChanged) {AffectsRender = true});

        private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VisualForLoopNodeEditor editor = (VisualForLoopNodeEditor) d;
            editor.OnCaretOpacityChanged((double) e.NewValue);
        }

        #endregion

        #region Fields

        private VisualSymbolNode _forOperator;
        private VisualSymbolNode _inOperator;

        #endregion

        #region Private Methods

        private void OnNodeSideChanged(Direction direction)
        {
            UpdateOperatorSymbols();
        }

        protected override void OnCaretColorChanged(System.Drawing.Color color)
        {
            UpdateOperatorSymbols();
        }

        private void OnCaretOpacityChanged(double d)
        {
            UpdateOperatorSymbols();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds one highlighter per operand of the loop node. The list is filled lazily on the
        /// first non-None side and emptied by RemoveHighlighters, so highlighters are not
        /// duplicated.
        /// </summary>
        private readonly System.Collections.Generic.List<RubberBandHighlighter> _operandHighlighters =
            new System.Collections.Generic.List<RubberBandHighlighter>();

        public Direction NodeSide
        {
            get => (Direction) GetValue(NodeSideProperty);
            set => SetValue(NodeSideProperty, value);
        }

        private double CaretOpacity => (double) GetValue(CaretOpacityProperty);

        #endregion

        public VisualForLoopNodeEditor(
            [NotNull] VisualForLoopNode editNode,
            [CanBeNull] VisualMathRegionNode region)
            : base(editNode, region)
        {
            // Clone the operators so they can be inserted into the visual tree for editing.
            _forOperator = editNode.ForOperator.Clone();
            // The clones become visual children of the editor, so they are drawn over the loop
            // node while the node's own symbols stay untouched.
            AddVisualChild(_forOperator);
            _inOperator = editNode.InOperator.Clone();
            AddVisualChild(_inOperator);

            BindToSettings();

            // Get between LoopStatements always blink.
            Blink = true;
        }

        #region IVisualNodeEditor

        /// <summary>
        /// On focus the clones are shown and the node's own symbols hidden, whatever NodeSide
        /// currently is.
        /// </summary>
        public override void GetFocus()
        {
            base.GetFocus();
            SetVisibilityOfEditorSymbols(Visibility.Visible);
        }

        /// <summary>
        /// Restores the node's symbols and removes the highlighters before base teardown, so
        /// nothing stays hidden or highlighted once the editor is gone.
        /// </summary>
        public override void Remove()
        {
            EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);
            RemoveHighlighters();

            base.Remove();
        }

        #endregion IVisualNodeEditor

        #region Overrides

        /// <summary>
        /// The clones are measured with no size limit. The editor reports the adorned element's
        /// desired size, so the overlay matches the loop node exactly.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            _forOperator.Measure(WpfUtils.SizeInfinity);
            _inOperator.Measure(WpfUtils.SizeInfinity);

            return AdornedElement.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            VisualForLoopNode loopElement = AdornedElement as VisualForLoopNode;

            // When the adorned element is not a VisualForLoopNode, the clones are left unarranged.
            if (loopElement == null)
            {
                return finalSize;
            }

            // Each clone is placed at the top-left point that the loop node gives for its
            // operator, so it lies exactly over the original symbol.
            _forOperator.Arrange(new Rect(loopElement.ForOperatorTopLeft, _forOperator.DesiredSize));
            _inOperator.Arrange(new Rect(loopElement.InOperatorTopLeft, _inOperator.DesiredSize));

            return finalSize;
        }

        #endregion Overrides

        #region Private Methods

        private void BindToSettings()
        {
            base.BindToSettings();

            WpfUtils.BindToSetting(
                MathcadSettings.Instance,
                this,
                CaretOpacityProperty,
                nameof(MathcadSettings.CaretHighlightOpacity));
        }

        private void UpdateOperatorSymbols()
        {
            // With no side selected, any existing highlighters are removed. Otherwise, the Count
            // check below creates them only once, so switching from Left to Right reuses the same
            // set.
            if (NodeSide == Direction.None)
            {
                RemoveHighlighters();
            }
            else
            {
                if (_operandHighlighters.Count == 0)
                {
                    foreach (VisualMathNode child in ((VisualForLoopNode) AdornedElement).NodeChildren)
                    {
                        _operandHighlighters.Add(
                            CreateNodeHighlighter(
                                child, HighlightCornerStyle.Rounded, child));
                    }
                }
            }

            // The clones are shown first so they replace the node's symbols. The None branch
            // further down hides them again, which makes the node's own symbols visible once more.
            SetVisibilityOfEditorSymbols(Visibility.Visible);

            if (NodeSide != Direction.None)
            {
                System.Windows.Media.Color caretColor = GetCaretColor().GdiToWpf();
                _forOperator.MathFormat.FontColor = caretColor;
                _inOperator.MathFormat.FontColor = caretColor;

                // Example: with CaretOpacity 0.4 and NodeSide Left, the "for" clone gets opacity 1
                // and the "in" clone 0.4; Right swaps the two values.
                if (NodeSide == Direction.Left)
                {
                    _forOperator.Opacity = 1;
                    _inOperator.Opacity = CaretOpacity;
                }

                else if (NodeSide == Direction.Right)
                {
                    _forOperator.Opacity = CaretOpacity;
                    _inOperator.Opacity = 1;
                }
            }
            else
            {
                SetVisibilityOfEditorSymbols(Visibility.Hidden);
            }

            // Blinking is refreshed only when caret blinking is enabled. It applies to the clone
            // chosen by GetVisualSymbolNode.
            if (IsCaretBlinkEnabled())
            {
                UpdateCaretBlinking();
            }
        }

        private void RemoveHighlighters()
        {
            foreach (RubberBandHighlighter _operandHighlighter in _operandHighlighters)
            {
                _operandHighlighter.Remove();
            }

            _operandHighlighters.Clear();
        }

        /// <summary>
        /// Maps NodeSide to the clone it emphasizes. None yields null, and UpdateCaretBlinking then
        /// does nothing.
        /// </summary>
        private VisualSymbolNode GetVisualSymbolNode()
        {
            VisualSymbolNode visualSymbolNode = null;

            if (NodeSide == Direction.Left)
            {
                visualSymbolNode = _forOperator;
            }

            else if (NodeSide == Direction.Right)
            {
                visualSymbolNode = _inOperator;
            }

            return visualSymbolNode;
        }

        protected override void UpdateCaretBlinking()
        {
            VisualSymbolNode visualSymbolNode = GetVisualSymbolNode();
            if (visualSymbolNode != null)
            {
                // The period is zero when Blink is false and the caret blink period otherwise.
                // Only the clone on the active side receives it.
                int peroid = 0;
                if (Blink)
                {
                    peroid = GetCaretBlinkPeriod();
                }

                visualSymbolNode.Blink(peroid);
            }
        }
        
        /// <summary>
        /// Keeps the node's symbols and the clones opposite: showing the clones hides the node's
        /// symbols, and hiding the clones shows them, so only one pair is visible at a time.
        /// </summary>
        private void SetVisibilityOfEditorSymbols(Visibility visibility)
        {
            EditNode.SetVisibilityOfOperatorSymbol(
                visibility == Visibility.Visible
                    ? Visibility.Hidden
                    : Visibility.Visible);
            _forOperator.Visibility = visibility;
            _inOperator.Visibility = visibility;
        }

        #endregion Private Methods
    }
}
