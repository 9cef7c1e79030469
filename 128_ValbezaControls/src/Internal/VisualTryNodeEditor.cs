/*
 * Adds an adorner-style editor over a VisualTryNode that draws its own clones of the "try" and "on
 * error" labels at the node's recorded label positions and hides the node's labels and line while
 * the clones show. NodeSide selects the active label, with Left for the try label and Right for
 * the on-error label. Changes to the side, the caret color or the caret opacity all run
 * UpdateOperatorSymbols. That method adds or removes rubber-band highlighters around both bodies,
 * colors the clones, dims the inactive one and updates blinking. Removing the editor restores the
 * node's symbols and removes the highlighters.
 */
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Valbeza.EquationEditor.Tree;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    internal class VisualTryNodeEditor : VisualMathNodeEditor<VisualTryNode>, IVisualOutfixNodeEditor
    {
        #region Declarations
        private VisualSymbolNode _tryOperator;

        private VisualSymbolNode _onErrorOperator;

        #endregion Declarations

        #region Dependancy Properties

        /// <summary>
        /// The default None means no label is selected, which collapses the clones and removes the
        /// highlighters.
        /// </summary>
        public static readonly DependencyProperty NodeSideProperty = DependencyProperty.Register(
            "NodeSide",
            typeof(Direction),
            typeof(VisualTryNodeEditor),
            new FrameworkPropertyMetadata(Direction.None, FrameworkPropertyMetadataOptions.AffectsArrange, OnNodeSidePropertyChanged));

        public Direction NodeSide { get { return (Direction)GetValue(NodeSideProperty); } set { SetValue(NodeSideProperty, value); } }

        /// <summary>
        /// The value is bound to the CaretHighlightOpacity setting in BindToSettings and is used as
        /// the opacity of the inactive clone.
        /// </summary>
        public static readonly DependencyProperty CaretOpacityProperty = DependencyProperty.Register(
            "CaretOpacity",
            typeof(double),
            typeof(VisualTryNodeEditor),
            new FrameworkPropertyMetadata(OnCaretOpacityPropertyChanged) { AffectsRender = true });
        private double CaretOpacity { get { return (double)GetValue(CaretOpacityProperty); } }

        private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualTryNodeEditor)d).OnCaretOpacityChanged((double)e.NewValue);
        }

        private static void OnNodeSidePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualTryNodeEditor)d).OnNodeSideChanged((Direction)e.NewValue);
        }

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
        #endregion Dependancy Properties

        private readonly System.Collections.Generic.List<RubberBandHighlighter> _operandHighlighters = new System.Collections.Generic.List<RubberBandHighlighter>();

        public VisualTryNodeEditor(VisualTryNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {

            // The clones let the editor recolor, dim and blink the labels without touching the
            // node's own labels.
            _tryOperator = editNode.TryOperator.Clone();
            AddVisualChild(_tryOperator);

            _onErrorOperator = editNode.OnErrorOperator.Clone();
            AddVisualChild(_onErrorOperator);
            BindToSettings();
        }

        public override void GetFocus()
        {
            base.GetFocus();
            // Showing the clones on focus also collapses the node's labels and line.
            SetVisibilityOfEditorSymbols(Visibility.Visible);
        }

        public override void Remove()
        {
            // The node's symbols are made visible again because the clones go away with the
            // editor.
            EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);
            RemoveHighlighters();
            base.Remove();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _tryOperator.Measure(WpfUtils.SizeInfinity);
            _onErrorOperator.Measure(WpfUtils.SizeInfinity);
            // The editor reports the node's size; only the clones are measured, each with
            // unlimited space.
            return AdornedElement.DesiredSize;
        }
        protected override Size ArrangeOverride(Size finalSize)
        {
            var visualTryNode = AdornedElement as VisualTryNode;
            if (visualTryNode == null)
            {
                return finalSize;
            }
            // The clones use the label positions from the node's last measure, so they draw over
            // the node's labels.
            _tryOperator.Arrange(new Rect(visualTryNode.TryOperatorTopLeft, _tryOperator.DesiredSize));
            _onErrorOperator.Arrange(new Rect(visualTryNode.OnErrorOperatorTopLeft, _onErrorOperator.DesiredSize));
            return finalSize;
        }

        private void BindToSettings()
        {
            // The base settings bindings run first, and then the caret opacity is bound to its
            // setting.
            base.BindToSettings();
            WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity");
        }
        private void UpdateOperatorSymbols()
        {
            if (NodeSide == Direction.None)
            {
                RemoveHighlighters();
            }
            else
            {
                // Highlighters are created only when none exist, so repeated updates while a side
                // stays selected do not add duplicates.
                if (_operandHighlighters.Count == 0)
                {
                    foreach (VisualMathNode child in ((VisualTryNode)AdornedElement).NodeChildren)
                    {
                        _operandHighlighters.Add(CreateNodeHighlighter(child, HighlightCornerStyle.Rounded, child));
                    }
                }
            }

            // The clones are shown first and collapsed again below when NodeSide is None, so with
            // no side the node's labels end up visible.
            SetVisibilityOfEditorSymbols(Visibility.Visible);
            if (NodeSide != Direction.None)
            {
                Color caretColor = WpfUtils.GdiToWpf(GetCaretColor());
                // Both clones take the caret color, and the active side gets full opacity while
                // the other gets CaretOpacity.
                _tryOperator.MathFormat.FontColor = _onErrorOperator.MathFormat.FontColor = caretColor;
                if (Equals(NodeSide, Direction.Left))
                {
                    _tryOperator.Opacity = 1;
                    _onErrorOperator.Opacity = CaretOpacity;
                }
                else if (Equals(NodeSide, Direction.Right))
                {
                    _tryOperator.Opacity = CaretOpacity;
                    _onErrorOperator.Opacity = 1;
                }
            }
            else
            {
                SetVisibilityOfEditorSymbols(Visibility.Collapsed);
            }

            if (IsCaretBlinkEnabled())
            {
                UpdateCaretBlinking();
            }
        }

        private void RemoveHighlighters()
        {
            foreach (var rubberBandHighlighter in _operandHighlighters)
            {
                rubberBandHighlighter.Remove();
            }
            _operandHighlighters.Clear();
        }

        #region Caret Blinking

        private VisualSymbolNode GetSymbolNode()
        {
            VisualSymbolNode symbolNode = null;
            // NodeSide None yields null, so UpdateCaretBlinking then does nothing.
            if (Equals(NodeSide , Direction.Left))
            {
                symbolNode = _tryOperator;
            }
            else if (Equals(NodeSide , Direction.Right))
            {
                symbolNode = _onErrorOperator;
            }

            return symbolNode;
        }
        protected override void UpdateCaretBlinking()
        {
            VisualSymbolNode symbol = GetSymbolNode();
            if (symbol != null)
            {
                // The copy on the other side stops blinking.
                VisualSymbolNode otherSymbol = (symbol == _tryOperator) ? _onErrorOperator : _tryOperator;
                otherSymbol.Blink(0);
                int blinkPeriod = 0;
                if (Blink)
                {
                    // When Blink is off the period stays 0, the same value that stops the other
                    // clone blinking.
                    blinkPeriod = GetCaretBlinkPeriod();
                }
                symbol.Blink(blinkPeriod);
            }
        }
        #endregion Caret Blinking
        private void SetVisibilityOfEditorSymbols(Visibility visibility)
        {
            // The node's symbols always take the opposite state, shown only when the clones are
            // not Visible, so the labels are not drawn twice.
            EditNode.SetVisibilityOfOperatorSymbol((visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible);
            _tryOperator.Visibility = visibility;
            _onErrorOperator.Visibility = visibility;
        }
    }
}
