/*
 * Shows a conjugate operator as selected while it is being edited. The editor draws its own clone
 * of the node's overline, colours it with the caret colour, and hides the node's overline, so that
 * only one overline is visible at a time. Changes to the selection flag, the caret colour and the
 * caret opacity setting all go through UpdateOperatorSymbol. That method switches visibility,
 * recolours the clone, adds or removes a rounded highlighter around each operand, and refreshes
 * blinking. Measure and arrange keep the clone the same size as the node's overline and place it
 * at the same point. Remove makes the node's overline visible again and discards the highlighters
 * before the base removal runs.
 */
using Valbeza.EquationEditor.View;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    internal class VisualConjugateNodeEditor : VisualMathNodeEditor<VisualConjugateOperatorNode>, IVisualUnaryEditor
    {
        /// <summary>
        /// Defines whether the conjugate operator is in the "selected" state.
        /// </summary>
        public static readonly DependencyProperty OperatorSelectedProperty =
            DependencyProperty.Register("OperatorSelected", typeof(bool), typeof(VisualConjugateNodeEditor),
                new FrameworkPropertyMetadata(false, OnOperatorSelectedPropertyChanged) { AffectsRender = true });

        /// <summary>
        /// BindToSettings binds this property to the CaretHighlightOpacity setting. The new value
        /// is not used directly: any change only triggers UpdateOperatorSymbol and a re-render.
        /// </summary>
        public static readonly DependencyProperty CaretOpacityProperty =
            DependencyProperty.Register("CaretOpacity", typeof(double), typeof(VisualConjugateNodeEditor),
                new FrameworkPropertyMetadata(OnCaretOpacityPropertyChanged) { AffectsRender = true });

        /// <summary>
        /// Holds one highlighter per operand while the operator is selected and is empty otherwise.
        /// It is filled only when empty, so repeated updates do not stack duplicates.
        /// </summary>
        private readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();
        /// <summary>
        /// Belongs to this editor, not to the node, so changing its colour, opacity and visibility
        /// leaves the node's own overline untouched.
        /// </summary>
        private readonly Fence _operatorSymbol;

        private static void OnOperatorSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualConjugateNodeEditor)d).OnOperatorSelectedChanged();
        }

        private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualConjugateNodeEditor)d).OnCaretOpacityChanged((double)e.NewValue);
        }

        public VisualConjugateNodeEditor(VisualConjugateOperatorNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
            // We need a separate symbol display editor because we are going to
            // modify the color and visibility of the symbol
            _operatorSymbol = editNode.OperatorSymbol.Clone() as Fence;
            // Adding the clone as a visual child of the editor lets the editor measure, arrange
            // and draw it.
            AddVisualChild(_operatorSymbol);

            BindToSettings();
            // Blink starts enabled, so UpdateCaretBlinking uses the configured caret blink period
            // rather than 0.
            Blink = true;
        }

        private bool OperatorSelected
        {
            get { return (bool)GetValue(OperatorSelectedProperty); }
            set { SetValue(OperatorSelectedProperty, value); }
        }

        private void OnOperatorSelectedChanged()
        {
            UpdateOperatorSymbol();
        }

        protected override void OnCaretColorChanged(System.Drawing.Color color)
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

            // Focusing always shows the editor's clone and hides the node's overline, whatever the
            // current selection state.
            SetVisibilityOfEditorSymbols(Visibility.Visible);
        }

        public override void Remove()
        {
            // The node's overline is made visible first, so the node does not keep a hidden
            // operator after the editor is gone.
            EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);

            RemoveHighlighters();

            base.Remove();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The editor always reports the adorned node's desired size. Only the clone's
            // measurement depends on the node being a conjugate.
            var desiredSize = AdornedElement.DesiredSize;

            var conjugateOperatorNode = AdornedElement as VisualConjugateOperatorNode;
            if (conjugateOperatorNode == null)
            {
                return desiredSize;
            }

            // Copying ContentSize from the node's overline makes the clone span the same width as
            // the overline it covers.
            _operatorSymbol.ContentSize = conjugateOperatorNode.OperatorSymbol.ContentSize;
            _operatorSymbol.Measure(conjugateOperatorNode.OperatorSymbol.ContentSize);

            return desiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var conjugateOperatorNode = AdornedElement as VisualConjugateOperatorNode;
            if (conjugateOperatorNode == null)
            {
                return finalSize;
            }

            // ConjugateSymbolTopLeft reads the node's layout, so the node must have been measured
            // before this arrange.
            _operatorSymbol.Arrange(new Rect(conjugateOperatorNode.ConjugateSymbolTopLeft, _operatorSymbol.DesiredSize));
            return finalSize;
        }

        private void UpdateOperatorSymbol()
        {
            if (OperatorSelected == true)
            {
                SetVisibilityOfEditorSymbols(Visibility.Visible);
                // The clone takes the caret colour and full opacity, so it stands out from the
                // node's normal overline.
                _operatorSymbol.MathFormat.FontColor = WpfUtils.GdiToWpf(GetCaretColor());
                _operatorSymbol.Opacity = 1.0;

                // Highlighters are created only once per selection. Deselecting clears the list,
                // which allows them to be created again next time.
                if (_operandHighlighters.Count == 0)
                {
                    foreach (VisualMathNode childNode in EditNode.NodeChildren)
                    {
                        _operandHighlighters.Add(
                            CreateNodeHighlighter(
                                childNode, HighlightCornerStyle.Rounded, childNode));
                    }
                }
            }
            else
            {
                SetVisibilityOfEditorSymbols(Visibility.Hidden);
                RemoveHighlighters();
            }

            // Blinking is refreshed only when caret blinking is enabled, so that colour and
            // visibility changes restart the blink on the clone.
            if (IsCaretBlinkEnabled())
            {
                UpdateCaretBlinking();
            }
        }

        private void BindToSettings()
        {
            base.BindToSettings();
            WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty,
                "CaretHighlightOpacity");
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
            // When Blink is false, a period of 0 is passed to WpfUtils.Blink instead of the
            // configured caret period.
            var blinkPeriod = 0;
            if (Blink == true)
            {
                blinkPeriod = GetCaretBlinkPeriod();
            }

            WpfUtils.Blink(_operatorSymbol, blinkPeriod);
        }

        private void SetVisibilityOfEditorSymbols(Visibility visibility)
        {
            // The node's overline always gets the opposite visibility of the clone. For example,
            // passing Hidden hides the clone and shows the node's overline again.
            EditNode.SetVisibilityOfOperatorSymbol(visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible);
            _operatorSymbol.Visibility = visibility;
        }
    }
}
