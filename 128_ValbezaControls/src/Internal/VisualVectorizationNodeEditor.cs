using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Wpf;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Provides an editor for visual vectorization nodes.
    /// </summary>
    /// <remarks>
    /// Note that all methods implemented here assume
    /// a WPF coordinate space, and more specifically
    /// we assume that the <b>InkPresenter</b> is the
    /// parent visual of this object.
    /// </remarks>
    ///
    internal class VisualVectorizationNodeEditor
        : VisualMathNodeEditor<VisualVectorizationOperatorNode>,
            IVisualUnaryEditor
    {
        #region Data Members

        /// <summary>
        /// This dependency property is true iff the editor is in operator select mode.
        /// </summary>
        public static readonly DependencyProperty OperatorSelectedProperty;
        public static readonly DependencyProperty CaretOpacityProperty;
        // A visual for the operator symbol of the math tree node to which this editor is attached.
        private readonly Fence  _operatorSymbol;
        // List of an equation highlighter for each operand of the vectorization node to which this editor is attached.
        private readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();

        #endregion // Data Members

        #region Initialization

        static VisualVectorizationNodeEditor()
        {
            // OperatorSelected defaults to false. Any change to it rebuilds the editor's operator
            // symbol.
            var propertyMetadata = new FrameworkPropertyMetadata
            {
                AffectsRender = true,
                DefaultValue = false,
                PropertyChangedCallback = OnOperatorSelectedPropertyChanged
            };

            OperatorSelectedProperty = DependencyProperty.Register(
                "OperatorSelected",
                typeof(bool),
                typeof(VisualVectorizationNodeEditor),
                propertyMetadata
            );

            // CaretOpacity takes no explicit default, so it starts at 0.0 until the settings
            // binding supplies a value.
            propertyMetadata = new FrameworkPropertyMetadata
            {
                AffectsRender = true,
                PropertyChangedCallback = OnCaretOpacityPropertyChanged
            };

            CaretOpacityProperty = DependencyProperty.Register(
                "CaretOpacity",
                typeof (double),
                typeof (VisualVectorizationNodeEditor),
                propertyMetadata
            );
        }

        #endregion // Initialization

        #region Methods

        #region Private Methods

        /// <summary>
        /// Called when the <b>OperatorSelected</b> property is changed.
        /// </summary>
        /// <param name="d">The DependencyObject on which the property has changed value.</param>
        /// <param name="e">Arguments associated with the change of property value.</param>
        private static void OnOperatorSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var operatorSelectedEditor = (VisualVectorizationNodeEditor)d;
            operatorSelectedEditor.OnOperatorSelectedChanged();
        }

        private static void OnCaretOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (VisualVectorizationNodeEditor)d;
            editor.OnCaretOpacityChanged((System.Double)e.NewValue);
        }

        /// <summary>
        /// This method is called when the value of the <b>OperatorSelected</b> dependency property has changed.
        /// </summary>
        /// <remarks>
        /// Updates the operator representation from outlined to regular, or vice-versa.
        /// </remarks>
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

        #endregion // Private Methods

        #region Constructors

        /// <summary>
        /// Constructs an instance of VisualVectorizationNodeEditor.
        /// </summary>
        /// <param name="editNode">The Vectorization node being edited.</param>
        /// <param name="region">The region to which the edit node belongs</param>
        public VisualVectorizationNodeEditor(
            VisualVectorizationOperatorNode editNode,
            VisualMathRegionNode region)
            : base(editNode, region)
        {
            // The editor draws its own copy of the arrow. The node's own symbol is hidden while
            // this copy is visible, so the copy can be recolored and blink without altering the
            // node.
            _operatorSymbol = editNode.OperatorSymbol.Clone() as Fence;
            AddVisualChild(_operatorSymbol);

            // BindToSettings runs after the symbol copy is created, because the change callbacks
            // it can trigger update _operatorSymbol.
            BindToSettings();
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Returns whether the vectorization node operator is currently selected.
        /// </summary>
        private bool OperatorSelected
        {
            get { return (bool)GetValue(OperatorSelectedProperty); }
            set { SetValue(OperatorSelectedProperty, value); }
        }

        #endregion // Properties

        #region IVisualUnaryEditor Members

        public void SelectOperator(bool selected)
        {
            OperatorSelected = selected;
        }

        #endregion IVisualUnaryEditor Members

        #region IVisualMathNodeEditor Members

        /// <summary>
        /// Causes the caret associated with this editor to become focused.
        /// </summary>
        public override void GetFocus()
        {
            base.GetFocus();
            SetVisibilityOfEditorSymbols(Visibility.Visible);
        }

        /// <summary>
        /// Removes this node editor from the tree of visuals.
        /// </summary>
        public override void Remove()
        {
            // The node's own arrow is restored before the editor copy is removed, so the operator
            // stays visible.
            EditNode.SetVisibilityOfOperatorSymbol(Visibility.Visible);
            RemoveHighlighters();

            base.Remove();
        }

        #endregion IVisualMathNodeEditor Members
        #endregion Methods
        #region Overrides
        protected override Size MeasureOverride(Size constraint)
        {
            var retval = AdornedElement.DesiredSize;

            //Silverlight can arrive here on startup when adorned element is not yet arranged (also the case when arrange change position), don't set operator symbol desired size.
            var tvn = AdornedElement as VisualVectorizationOperatorNode;
            // The adorned element may not be a vectorization node yet. In that case the symbol
            // size is left untouched.
            if(tvn == null)
                return retval;

            _operatorSymbol.ContentSize = tvn.OperatorSymbol.ContentSize;
            _operatorSymbol.Measure(tvn.OperatorSymbol.ContentSize);

            return retval;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var tvn = AdornedElement as VisualVectorizationOperatorNode;
            if(tvn == null)
                return finalSize;
            _operatorSymbol.Arrange(new Rect(tvn.VectorizationSymbolTopLeft, _operatorSymbol.DesiredSize));
            return finalSize;
        }
        #endregion //Overrides
        #region Highlight
        private void UpdateOperatorSymbol()
        {
            if (OperatorSelected)
            {
                SetVisibilityOfEditorSymbols(Visibility.Visible);
                _operatorSymbol.MathFormat.FontColor = GetCaretColor().GdiToWpf();
                _operatorSymbol.Opacity = 1.0;
                // Highlighters are created only once per selection, because repeated updates from
                // color or opacity changes must not stack duplicates.
                if (_operandHighlighters.Count == 0)
                {
                    foreach (var operand in ((VisualVectorizationOperatorNode)AdornedElement).NodeChildren)
                    {
                        _operandHighlighters.Add(CreateNodeHighlighter(operand, HighlightCornerStyle.Rounded, operand));
                    }
                }
            }
            else
            {
                SetVisibilityOfEditorSymbols(Visibility.Hidden);
                RemoveHighlighters();
            }
            // Every update resets the blink state to match the current selection and the blink
            // flag.
            if (IsCaretBlinkEnabled())
                UpdateCaretBlinking();
        }

        private void BindToSettings()
        {
            base.BindToSettings();

            WpfUtils.BindToSetting(MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity");
        }

        private void RemoveHighlighters()
        {
            foreach (RubberBandHighlighter hl in _operandHighlighters)
            {
                hl.Remove();
            }
            _operandHighlighters.Clear();
        }
        #endregion Highlight
        #region Blinking
        protected override void UpdateCaretBlinking()
        {
            // Zero stops blinking.
            int caretBlinkPeriod = 0;
            // A blink period of zero stops the blinking.
            if (Blink)
                caretBlinkPeriod = GetCaretBlinkPeriod();

            _operatorSymbol.Blink(caretBlinkPeriod);

        }
        #endregion
        /// <summary>
        /// Sets editor elements visibility.
        /// </summary>
        /// <param name="visibility">The visibility to be set</param>
        private void SetVisibilityOfEditorSymbols(Visibility visibility)
        {
            // The node's arrow and the editor copy always have opposite visibility, so only one of
            // them is drawn at a time.
            EditNode.SetVisibilityOfOperatorSymbol(visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible);
            _operatorSymbol.Visibility = visibility;
        }
    }
}
