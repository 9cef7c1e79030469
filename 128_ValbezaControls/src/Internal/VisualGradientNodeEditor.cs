/*
 * Overlays editing visuals on a gradient operator node. A clone of the node's gradient symbol is
 * added as a visual child and aligned to the node's text baseline. OperatorSelected, set through
 * SelectOperator, drives UpdateOperatorSymbol, as do caret color and CaretOpacity changes. When
 * selected, the clone is shown in the caret color, the node's own symbol is hidden, and a rounded
 * highlighter is built around each operand. When deselected, the clone is hidden, the node's
 * symbol returns and the highlighters are removed. Remove restores the node's symbol before base
 * teardown.
 */
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;
using Color = System.Windows.Media.Color;
using GdiColor = System.Drawing.Color;

namespace Valbeza.Controls.Internal
{
    internal class VisualGradientNodeEditor : VisualMathNodeEditor<VisualGradientOperatorNode>, IVisualUnaryEditor
    {
        #region Dependency Properties

        /// <summary>
        /// Defaults to false. A change reruns UpdateOperatorSymbol and requests a re-render.
        /// </summary>
        private static readonly DependencyProperty OperatorSelectedProperty =
            DependencyProperty.Register(
                nameof(OperatorSelected),
                typeof(bool),
                typeof(VisualGradientNodeEditor),
                new FrameworkPropertyMetadata(OnOperatorSelectedPropertyChanged)
                {
                    AffectsRender = true,
                    DefaultValue = false
                });

        private static void OnOperatorSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VisualGradientNodeEditor node = (VisualGradientNodeEditor)d;
            node.OnOperatorSelectedChanged();
        }

        /// <summary>
        /// BindToSettings binds this to the CaretHighlightOpacity setting; any change reruns
        /// UpdateOperatorSymbol.
        /// </summary>
        private static readonly DependencyProperty CaretOpacityProperty =
            DependencyProperty.Register(
                nameof(CaretOpacity),
                typeof(double),
                typeof(VisualGradientNodeEditor),
                new FrameworkPropertyMetadata(OnCaretOpacityPropertyChanged) { AffectsRender = true });

        private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VisualGradientNodeEditor node = (VisualGradientNodeEditor)d;
            node.OnCaretOpacityChanged((double)e.NewValue);
        }

        private void OnOperatorSelectedChanged()
        {
            UpdateOperatorSymbol();
        }

        protected override void OnCaretColorChanged(GdiColor color)
        {
            UpdateOperatorSymbol();
        }

        private double CaretOpacity => (double)GetValue(CaretOpacityProperty);

        private void OnCaretOpacityChanged(double d)
        {
            UpdateOperatorSymbol();
        }

        #endregion

        #region Fields

        private VisualSymbolNode OperatorSymbol { get; }

        private bool OperatorSelected
        {
            get => (bool)GetValue(OperatorSelectedProperty);
            set => SetValue(OperatorSelectedProperty, value);
        }

        /// <summary>
        /// Filled lazily once per selection and emptied when the selection ends or the editor is
        /// removed.
        /// </summary>
        private readonly List<RubberBandHighlighter> _operandHighlighters =
            new List<RubberBandHighlighter>();

        #endregion

        internal VisualGradientNodeEditor(VisualGradientOperatorNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
            // Clone the operator so it can be inserted into the visual tree for editing.
            OperatorSymbol = editNode.GradientSymbol.Clone();
            AddVisualChild(OperatorSymbol);

            // Initialize settings.
            BindToSettings();
        }

        #region IVisualNodeEditor

        /// <summary>
        /// WPF fires the change callback only when the value actually changes, so repeating the
        /// same selection does not rerun UpdateOperatorSymbol.
        /// </summary>
        public void SelectOperator(bool selected)
        {
            OperatorSelected = selected;
        }

        public override void GetFocus()
        {
            base.GetFocus();
            // Focus always shows the clone and hides the node's own symbol, even if the operator
            // is not selected.
            SetVisibilityOfEditorSymbols(Visibility.Visible);
        }

        public override void Remove()
        {
            // Puts the node's own symbol back and removes the highlighters before base teardown,
            // so nothing stays hidden after the editor goes away.
            EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);
            RemoveHighlighters();

            base.Remove();
        }

        #endregion IVisualNodeEditor

        #region Overrides

        /// <summary>
        /// The clone is measured unbounded. The editor always reports the adorned node's size so it
        /// exactly covers that node.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size returnSize = AdornedElement.DesiredSize;

            VisualGradientOperatorNode gradientElementParent = AdornedElement as VisualGradientOperatorNode;
            if (gradientElementParent != null)
                OperatorSymbol.Measure(WpfUtils.SizeInfinity);

            return returnSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            VisualGradientOperatorNode gradientElementParent = AdornedElement as VisualGradientOperatorNode;
            // Aligns baselines: the clone's top is the node's text baseline minus the clone's
            // baseline. For example, 12 − 9 places it 3 units down at x 0.
            if (gradientElementParent != null)
                OperatorSymbol.Arrange(new Rect(new Point(0,
                    gradientElementParent.TextBaselineY - OperatorSymbol.TextBaselineY),
                OperatorSymbol.DesiredSize));

            return finalSize;
        }

        #endregion Overrides

        #region Private Methods

        private void UpdateOperatorSymbol()
        {
            if (OperatorSelected)
            {
                SetVisibilityOfEditorSymbols(Visibility.Visible);

                // The caret color is converted from GDI to WPF form because the symbol's font
                // color is a WPF color.
                OperatorSymbol.MathFormat.FontColor = GetCaretColor().GdiToWpf();

                // Color or opacity changes rerun this method while the operator stays selected;
                // the Count check stops highlighters from being added twice.
                if (_operandHighlighters.Count == 0)
                {
                    if (AdornedElement is VisualGradientOperatorNode adornedNode)
                        foreach (VisualMathNode child in adornedNode.NodeChildren)
                        {
                            _operandHighlighters.Add(
                                CreateNodeHighlighter(
                                    child, HighlightCornerStyle.Rounded, child));
                        }
                }
            }
            else
            {
                // Hiding the clone makes the node's own symbol visible again before the
                // highlighters are discarded.
                SetVisibilityOfEditorSymbols(Visibility.Hidden);
                RemoveHighlighters();
            }

            if (IsCaretBlinkEnabled())
            {
                UpdateCaretBlinking();
            }
        }

        private void BindToSettings()
        {
            base.BindToSettings();

            WpfUtils.BindToSetting(
                MathcadSettings.Instance,
                this,
                CaretOpacityProperty,
                nameof(MathcadSettings.CaretHighlightOpacity));
        }

        private void RemoveHighlighters()
        {
            foreach (RubberBandHighlighter _operandHighlighter in _operandHighlighters)
            {
                _operandHighlighter.Remove();
            }

            _operandHighlighters.Clear();
        }

        protected override void UpdateCaretBlinking()
        {
            // The period is zero when Blink is false and the caret blink period otherwise; it is
            // passed to the clone's Blink.
            int peroid = 0;
            if (Blink)
            {
                peroid = GetCaretBlinkPeriod();
            }

            OperatorSymbol.Blink(peroid);
        }

        /// <summary>
        /// Sets the node's symbol to the opposite of the clone's visibility, so only one gradient
        /// symbol shows.
        /// </summary>
        private void SetVisibilityOfEditorSymbols(Visibility visibility)
        {
            EditNode.SetVisibilityOfOperatorSymbol(
                visibility == Visibility.Visible
                    ? Visibility.Hidden
                    : Visibility.Visible);
            OperatorSymbol.Visibility = visibility;
        }

        #endregion Private Methods
    }
}
