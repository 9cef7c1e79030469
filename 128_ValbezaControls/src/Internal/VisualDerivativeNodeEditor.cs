/*
 * Shows a derivative operator as selected while it is being edited. When selected, it hides the
 * node's own symbol and instead fills a clone of the operator's geometry with a caret-coloured
 * brush. Changes to the selection flag, the caret colour and the caret opacity setting all go
 * through UpdateOperatorSymbol. That method switches the node symbol's visibility, rebuilds the
 * brush, and adds or removes rounded highlighters around the operands. MeasureOverride captures
 * the geometry again on every layout pass, and OnRender draws it only while the operator is
 * selected.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    internal class VisualDerivativeNodeEditor : VisualMathNodeEditor<VisualDerivativeOperatorNodeBase>,
        IVisualUnaryEditor
    {
        /// <summary>
        /// BindToSettings binds this property to the CaretHighlightOpacity setting. A change only
        /// triggers UpdateOperatorSymbol and a re-render.
        /// </summary>
        public static readonly DependencyProperty CaretOpacityProperty =
            DependencyProperty.Register("CaretOpacity", typeof(double), typeof(VisualDerivativeNodeEditor),
                new FrameworkPropertyMetadata(OnCaretOpacityPropertyChanged) { AffectsRender = true });

        /// <summary>
        /// Defines whether the derivative operator is in the "selected" state.
        /// </summary>
        public static readonly DependencyProperty OperatorSelectedProperty =
            DependencyProperty.Register("OperatorSelected", typeof(bool), typeof(VisualDerivativeNodeEditor),
                new FrameworkPropertyMetadata(false, OnOperatorSelectedPropertyChanged)
                { AffectsRender = true, AffectsMeasure = true });

        private readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();
        /// <summary>
        /// Set by UpdateOperatorSymbol whenever the operator is selected. OnRender uses it only in
        /// that state.
        /// </summary>
        private Brush _caretBrush;
        /// <summary>
        /// Refreshed on each measure from the operator element. It keeps its previous value if the
        /// operator element does not provide geometry.
        /// </summary>
        private Geometry _operatorGeometry;

        private static void OnOperatorSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualDerivativeNodeEditor)d).OnOperatorSelectedChanged();
        }

        private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualDerivativeNodeEditor)d).OnCaretOpacityChanged((double)e.NewValue);
        }

        public VisualDerivativeNodeEditor(VisualDerivativeOperatorNodeBase editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
            BindToSettings();
        }

        private bool OperatorSelected
        {
            get { return (bool)GetValue(OperatorSelectedProperty); }
            set { SetValue(OperatorSelectedProperty, value); }
        }

        protected override void OnCaretColorChanged(System.Drawing.Color color)
        {
            UpdateOperatorSymbol();
        }

        private void OnOperatorSelectedChanged()
        {
            UpdateOperatorSymbol();
        }

        private void OnCaretOpacityChanged(double d)
        {
            UpdateOperatorSymbol();
        }

        public void SelectOperator(bool selected)
        {
            OperatorSelected = selected;
        }

        public override void GetFocus()
        {
            base.GetFocus();

            // Unlike a plain focus, this keeps the current selection state: the node's own symbol
            // is hidden only if the operator is selected.
            SetVisibilityOfEditorSymbols(OperatorSelected ? Visibility.Visible : Visibility.Hidden);
        }

        public override void Remove()
        {
            // The node's symbol is made visible first, so it does not stay hidden once the editor
            // is removed.
            EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);
            RemoveHighlighters();
            base.Remove();
        }

        private void UpdateOperatorSymbol()
        {
            if (OperatorSelected == true)
            {
                SetVisibilityOfEditorSymbols(Visibility.Visible);
                System.Drawing.Color c = GetCaretColor();
                // The brush is rebuilt on every update, so a new caret colour appears the next
                // time the operator is drawn.
                _caretBrush = WpfUtils.CreateSolidWpfBrush(c);

                // Highlighters are created only while the list is empty, so repeated updates do
                // not add duplicates.
                if (_operandHighlighters.Count == 0)
                {
                    foreach (VisualMathNode childNode in EditNode.NodeChildren)
                    {
                        _operandHighlighters.Add(CreateNodeHighlighter(
                                                     childNode, HighlightCornerStyle.Rounded, childNode));
                    }
                }
            }
            else
            {
                SetVisibilityOfEditorSymbols(Visibility.Hidden);
                RemoveHighlighters();
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (EditNode.OperatorElement is IGeometryProvider operatorNode)
            {
                _operatorGeometry = operatorNode.Geometry.Clone();
            }

            // The editor takes the node's desired size, so its drawing lines up with the node
            // underneath.
            return EditNode.DesiredSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if ((bool)GetValue(OperatorSelectedProperty))
            {
                // The geometry clone is drawn in the caret colour in place of the node symbol that
                // was hidden on selection.
                drawingContext.DrawGeometry(_caretBrush, null, _operatorGeometry);
            }

            // The base drawing comes after the geometry, so it is painted on top of it.
            base.OnRender(drawingContext);
        }

        private void BindToSettings()
        {
            base.BindToSettings();

            WpfUtils.BindToSetting(
                MathcadSettings.Instance, this, CaretOpacityProperty,
                nameof(MathcadSettings.CaretHighlightOpacity));
        }

        private void RemoveHighlighters()
        {
            foreach (RubberBandHighlighter highlighter in _operandHighlighters)
            {
                highlighter.Remove();
            }

            _operandHighlighters.Clear();
        }

        protected override void UpdateCaretBlinking()
        {
            var blinkPeriod = 0;
            if (Blink == true)
            {
                blinkPeriod = GetCaretBlinkPeriod();
            }

            // The whole editor blinks, including the filled geometry. A period of 0 is passed when
            // Blink is false.
            WpfUtils.Blink(this, blinkPeriod);
        }

        private void SetVisibilityOfEditorSymbols(Visibility visibility)
        {
            // Only the node symbol's visibility changes here. Whether the filled geometry is drawn
            // depends on OperatorSelected in OnRender.
            EditNode.SetVisibilityOfOperatorSymbol(visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible);
        }
    }
}
