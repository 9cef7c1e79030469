/*
 * Shows editable copies of the step range's comma and double dot on top of the node. While the
 * copies are visible the originals are hidden, and the reverse. NodeSide picks which operator is
 * being edited. Changes to NodeSide, caret colour or caret opacity all call UpdateOperatorSymbols.
 * That method creates one highlighter per operand when a side is set, removes them on NONE, and
 * colours the copies with the caret colour: the edited side is fully opaque and the other uses
 * CaretOpacity. Blinking applies only to the copy of the current side.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal {
    internal class VisualStepRangeOperatorNodeEditor : VisualMathNodeEditor<VisualStepRangeOperatorNode>, IVisualOutfixNodeEditor {

        #region data members

        /// <summary>
        /// Both are registered in the static constructor, and a change to either calls
        /// UpdateOperatorSymbols.
        /// </summary>
        public static readonly DependencyProperty NodeSideProperty;
        public static readonly DependencyProperty CaretOpacityProperty;

        private readonly VisualSymbolNode _commaSymbol;
        private readonly VisualSymbolNode _doubleDotSymbol;

        /// <summary>
        /// Computed once in the constructor from the comma's position, and used as the top for both
        /// copies.
        /// </summary>
        private readonly double _yOffset;

        #endregion
        #region construction

        private static void OnCaretOpacityPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            ((VisualStepRangeOperatorNodeEditor)o).OnCaretOpacityChanged((double)e.NewValue);
        }

        private static void OnNodeSidePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            ((VisualStepRangeOperatorNodeEditor)o).OnNodeSideChanged((Direction)e.NewValue);
        }

        /// <summary>
        /// NodeSide defaults to NONE and affects arrange. CaretOpacity takes its value from the
        /// binding made in BindToSettings.
        /// </summary>
        static VisualStepRangeOperatorNodeEditor() {
            FrameworkPropertyMetadata nodeSideMetadata = new FrameworkPropertyMetadata();
            nodeSideMetadata.DefaultValue = Direction.NONE;
            nodeSideMetadata.AffectsArrange = true;
            nodeSideMetadata.PropertyChangedCallback += OnNodeSidePropertyChanged;
            NodeSideProperty = DependencyProperty.Register("NodeSide", typeof(Direction), typeof(VisualStepRangeOperatorNodeEditor), nodeSideMetadata);

            FrameworkPropertyMetadata caretOpacityMetadata = new FrameworkPropertyMetadata();
            caretOpacityMetadata.AffectsRender = true;
            caretOpacityMetadata.PropertyChangedCallback += OnCaretOpacityPropertyChanged;
            CaretOpacityProperty = DependencyProperty.Register("CaretOpacity", typeof(double), typeof(VisualStepRangeOperatorNodeEditor), caretOpacityMetadata);
        }

        private void OnNodeSideChanged(Direction direction) {
            UpdateOperatorSymbols();
        }

        protected override void OnCaretColorChanged(System.Drawing.Color color) {
            UpdateOperatorSymbols();
        }

        private void OnCaretOpacityChanged(double d) {
            UpdateOperatorSymbols();
        }

        /// <summary>
        /// Holds one highlighter per operand while a side is set, and is empty on NONE.
        /// </summary>
        private readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();

        public VisualStepRangeOperatorNodeEditor(VisualStepRangeOperatorNode editNode, VisualMathRegionNode region)
            : base(editNode, region) {
            // The clones are this editor's own visual children, and the originals stay in the
            // edited node.
            _commaSymbol = ((VisualSymbolNode)editNode.OperatorSymbols[0]).Clone();
            AddVisualChild(_commaSymbol);
            _doubleDotSymbol = ((VisualSymbolNode)editNode.OperatorSymbols[1]).Clone();
            AddVisualChild(_doubleDotSymbol);
            BindToSettings();
            // TransformToAncestor requires the comma to already be a descendant of editNode here;
            // otherwise WPF throws InvalidOperationException.
            var transform = editNode.OperatorSymbols[0].TransformToAncestor(editNode);
            var upperLeft = transform.Transform(new Point(0, 0));
            _yOffset = upperLeft.Y;
        }

        #endregion
        #region properties

        /// <summary>
        /// Determines the operator symbol we currently edit
        /// </summary>
        public Direction NodeSide {
            get {
                return (Direction)this.GetValue(NodeSideProperty);
            }
            set {
                SetValue(NodeSideProperty, value);
            }
        }

        private double CaretOpacity {
            get {
                return (double)GetValue(CaretOpacityProperty);
            }
        }

        #endregion
        #region methods

        public override void GetFocus() {
            base.GetFocus();
            SetVisibilityOfEditorSymbols(Visibility.Visible);
        }

        /// <summary>
        /// The originals are made visible again first, so they show once the copies and
        /// highlighters are gone.
        /// </summary>
        public override void Remove() {
            EditNode.SetVisibilityOfOperatorSymbols(Visibility.Visible);
            RemoveHighlighters();
            base.Remove();
        }

        #endregion
        #region Layout sequence

        protected override Size MeasureOverride(Size constraint) {
            // The returned size is always the adorned element's desired size. The copies are
            // measured only when that element is a step range node.
            Size size = AdornedElement.DesiredSize;
            if (!(AdornedElement is VisualStepRangeOperatorNode)) {
                return size;
            }

            _commaSymbol.Measure(WpfUtils.SizeInfinity);
            _doubleDotSymbol.Measure(WpfUtils.SizeInfinity);

            return size;
        }

        protected override Size ArrangeOverride(Size finalSize) {
            VisualStepRangeOperatorNode editNode = AdornedElement as VisualStepRangeOperatorNode;
            if (editNode == null) {
                return finalSize;
            }

            // The comma goes after the first operand, and the double dot after the first operand,
            // comma and second operand. For example, widths of 20, 5 and 30 put the comma at 20
            // and the double dot at 55.
            double comma_x = editNode.Operands[0].DesiredSize.Width;
            _commaSymbol.Arrange(new Rect(new Point(comma_x, _yOffset), _commaSymbol.DesiredSize));

            double dotDot_x = editNode.Operands[0].DesiredSize.Width + editNode.OperatorSymbols[0].DesiredSize.Width + editNode.Operands[1].DesiredSize.Width;
            _doubleDotSymbol.Arrange(new Rect(new Point(dotDot_x, _yOffset), _doubleDotSymbol.DesiredSize));

            return finalSize;
        }

        #endregion

        #region Binding

        /// <summary>
        /// Hides the base method, calls it, and then binds CaretOpacity to the
        /// CaretHighlightOpacity setting.
        /// </summary>
        private void BindToSettings() {
            base.BindToSettings();
            WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity");
        }

        #endregion

        #region methods

        /// <summary>
        /// Highlighters are created only while the list is empty, so repeated calls with a side set
        /// reuse them. For example, with RIGHT the comma is drawn at CaretOpacity and the double
        /// dot at 1. With NONE the copies are collapsed, which makes the originals visible again.
        /// </summary>
        private void UpdateOperatorSymbols() {
            Color gdiColor;
            if (NodeSide == Direction.NONE) {
                RemoveHighlighters();
            } else if (_operandHighlighters.Count == 0) {
                foreach (VisualMathNode operand in ((VisualStepRangeOperatorNode)AdornedElement).Operands) {
                    _operandHighlighters.Add(CreateNodeHighlighter(operand, HighlightCornerStyle.Rounded, new IVisualMathNode[] { operand }));
                }
            }

            SetVisibilityOfEditorSymbols(Visibility.Visible);
            // The caret colour comes as a GDI colour and is converted for the WPF font colour.
            gdiColor = WpfUtils.GdiToWpf(GetCaretColor());
            if (NodeSide == Direction.LEFT) {
                _commaSymbol.MathFormat.FontColor = gdiColor;
                _commaSymbol.Opacity = 1;
                _doubleDotSymbol.MathFormat.FontColor = gdiColor;
                _doubleDotSymbol.Opacity = CaretOpacity;
            } else if (NodeSide == Direction.RIGHT) {
                _commaSymbol.MathFormat.FontColor = gdiColor;
                _commaSymbol.Opacity = CaretOpacity;
                _doubleDotSymbol.MathFormat.FontColor = gdiColor;
                _doubleDotSymbol.Opacity = 1;
            } else {
                SetVisibilityOfEditorSymbols(Visibility.Collapsed);
            }

            // Blinking is refreshed only when caret blinking is enabled.
            if (IsCaretBlinkEnabled()) {
                UpdateCaretBlinking();
            }
        }

        private void RemoveHighlighters() {
            foreach (RubberBandHighlighter operandHighlighter in _operandHighlighters) {
                operandHighlighter.Remove();
            }
            _operandHighlighters.Clear();
        }

        /// <summary>
        /// Returns null for NONE, so UpdateCaretBlinking then does nothing.
        /// </summary>
        private VisualSymbolNode GetSymbolNode() {
            VisualSymbolNode symbolNode = null;
            if (NodeSide == Direction.LEFT) {
                symbolNode = _commaSymbol;
            } else if (NodeSide == Direction.RIGHT) {
                symbolNode = _doubleDotSymbol;
            }

            return symbolNode;
        }

        protected override void UpdateCaretBlinking() {
            VisualSymbolNode symbolNode = GetSymbolNode();
            if (symbolNode != null) {
                // A period of 0 is passed when Blink is off.
                int blinkPeriod = 0;
                if (Blink) {
                    blinkPeriod = GetCaretBlinkPeriod();
                }
                WpfUtils.Blink(symbolNode, blinkPeriod);
            }
        }

        /// <summary>
        /// The originals are collapsed only when the copies are Visible. Any other value, Hidden
        /// included, makes the originals Visible.
        /// </summary>
        private void SetVisibilityOfEditorSymbols(Visibility visibility) {
            EditNode.SetVisibilityOfOperatorSymbols(visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible);
            _commaSymbol.Visibility = visibility;
            _doubleDotSymbol.Visibility = visibility;
        }

        #endregion
    }

}
