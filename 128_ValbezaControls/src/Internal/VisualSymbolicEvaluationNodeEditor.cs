/*
 * Edits a symbolic evaluation node by drawing a cloned copy of its arrow symbol on top of it and
 * swapping which of the two arrows is visible. Measure copies the node's arrow content size into
 * the clone, and arrange places the clone at the node's own arrow position. OperatorSelected,
 * caret color and caret opacity changes all run UpdateOperatorSymbols, which shows the clone in
 * the caret color or hides it and clears highlights. Operand highlights are RubberBandHighlighter
 * instances kept in a list so that RemoveNodeHighlights and Remove can take them down.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;
using System.Windows.Documents;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal
{
    internal class VisualSymbolicEvaluationNodeEditor : VisualMathNodeEditor<VisualSymbolicEvaluationNode>, IVisualSymbolicEvaluationNodeEditor
    {
        /// <summary>
        /// Holds the highlighters made by SetNodeHighlights and AddNodesHighlight;
        /// RemoveNodeHighlights removes each one and empties the list.
        /// </summary>
        private readonly List<RubberBandHighlighter> _operandHighlighters = new List<RubberBandHighlighter>();
        /// <summary>
        /// The editor's own arrow, shown in place of the node's arrow while the operator is
        /// selected or the editor has focus.
        /// </summary>
        private readonly Fence _symEvalSymbol;

        #region Dependency Properties

        /// <summary>
        /// Each change runs UpdateOperatorSymbols through OnOperatorSelectedChanged, and
        /// AffectsRender makes WPF redraw the editor.
        /// </summary>
        public static readonly DependencyProperty OperatorSelectedProperty = DependencyProperty.Register( nameof( OperatorSelected ), typeof( bool ),
            typeof( VisualSymbolicEvaluationNodeEditor ), new FrameworkPropertyMetadata { AffectsRender = true, DefaultValue = false, PropertyChangedCallback = OnOperatorSelectedPropertyChanged } );

        /// <summary>
        /// Bound to the "CaretHighlightOpacity" setting in BindToSettings; each change runs
        /// UpdateOperatorSymbols.
        /// </summary>
        public static readonly DependencyProperty CaretOpacityProperty = DependencyProperty.Register( "CaretOpacity", typeof( double ),
            typeof( VisualSymbolicEvaluationNodeEditor ), new FrameworkPropertyMetadata { AffectsRender = true, PropertyChangedCallback = OnCaretOpacityPropertyChanged } );

        #endregion

        /// <inheritdoc/>
        public VisualSymbolicEvaluationNodeEditor( VisualSymbolicEvaluationNode editNode, VisualMathRegionNode region ) : base( editNode, region )
        {
            // The clone is made once, so its ContentSize is refreshed from the node on every
            // measure rather than kept from this moment.
            _symEvalSymbol = (Fence)editNode.SymEvalSymbol.Clone();
            AddVisualChild( _symEvalSymbol );
            BindToSettings();
        }

        /// <inheritdoc/>
        bool OperatorSelected { get { return (bool)GetValue( OperatorSelectedProperty ); } set { SetValue( OperatorSelectedProperty, value ); } }

        public void SelectOperator( bool selected ) => this.OperatorSelected = selected;

        /// <inheritdoc/>
        public override void GetFocus()
        {
            base.GetFocus();

            // Focusing the editor shows the clone and collapses the node's own arrow.
            this.SetVisibilityOfEditorSymbols( Visibility.Visible );
        }

        /// <inheritdoc/>
        public override void Remove()
        {
            // The node's arrow is made visible again first, so the arrow does not disappear once
            // the editor is gone.
            this.EditNode.SetVisibilityOfOperatorSymbol( Visibility.Visible );

            this.RemoveNodeHighlights();

            base.Remove();
        }

        /// <summary>
        /// Support for resizing this adorner element's desired size to
        /// match that of its adorned element.
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        protected override Size MeasureOverride( Size constraint )
        {
            DebugTools.DevAssert( this.AdornedElement == this.EditNode, "The symbolic eval editor is not adorning the expected symbolic eval node." );

            // The node sets its arrow's content size to the keyword width plus padding. Copying it
            // here keeps the clone exactly as wide as the arrow it covers.
            this._symEvalSymbol.ContentSize = this.EditNode.SymEvalSymbol.ContentSize;
            this._symEvalSymbol.Measure( WpfUtils.SizeInfinity );

            return this.EditNode.DesiredSize;
        }

        /// <summary>
        /// We may need to also rearrange the operator symbol visuals if the adorned 
        /// node was resized and changed position.
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride( Size finalSize )
        {
            // If the adorned element is not a symbolic evaluation node, the clone is not arranged.
            if (!(this.AdornedElement is VisualSymbolicEvaluationNode node))
                return finalSize;

            // The position comes from the node's Layout, which measures the node at infinite size
            // first if it has no layout yet.
            _symEvalSymbol.Arrange( new Rect( node.SymEvalSymbolTopLeft, _symEvalSymbol.DesiredSize ) );

            return finalSize;
        }

        private void UpdateOperatorSymbols()
        {
            // When selected, the clone is drawn in the caret color at full opacity. When not
            // selected, it is collapsed and operand highlights are dropped.
            if (this.OperatorSelected)
            {
                this.SetVisibilityOfEditorSymbols( Visibility.Visible );
                var color = WpfUtils.GdiToWpf( GetCaretColor() );
                this._symEvalSymbol.MathFormat.FontColor = color;
                this._symEvalSymbol.Opacity = 1.0;
            }
            else
            {
                this.SetVisibilityOfEditorSymbols( Visibility.Collapsed);
                this.RemoveNodeHighlights();
            }

            // Blinking is refreshed after every state change so the clone follows the current
            // selection and caret settings.
            if (this.IsCaretBlinkEnabled())
                this.UpdateCaretBlinking();
        }
       
        private void BindToSettings()
        {
            base.BindToSettings();

            WpfUtils.BindToSetting( MathcadSettings.Instance, this, CaretOpacityProperty, "CaretHighlightOpacity" );
        }

        protected override void UpdateCaretBlinking()
        {
            // The period stays 0 unless Blink is set.
            int blinkPeriod = 0;

            // The caret should blink faster while it is moving, to provide feedback
            // that it is responding, so that the user can rest their finger on the arrow key.
            if (this.Blink)
                blinkPeriod = this.GetCaretBlinkPeriod();

            WpfUtils.Blink( this._symEvalSymbol, blinkPeriod );
        }

        private void SetVisibilityOfEditorSymbols( Visibility visibility )
        {
            // Exactly one arrow is meant to show: Visible for the clone collapses the node's
            // arrow, and any other value makes the node's arrow visible instead.
            this.EditNode.SetVisibilityOfOperatorSymbol( visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible );

            this._symEvalSymbol.Visibility = visibility;
        }

        /// <inheritdoc/> 
        public void SetNodeHighlights( params IVisualMathNode[] nodes )
        {
            // Each node gets its own rounded highlighter, using the node itself as the root.
            foreach (var oh in this._operandHighlighters)
                oh.Remove();

            foreach (var node in nodes)
            {
                this._operandHighlighters.Add(
                    this.CreateNodeHighlighter(
                        (VisualMathNode)node,
                        HighlightCornerStyle.Rounded,
                        (VisualMathNode)node )
                   );
            }
        }

        public void AddNodesHighlight( params IVisualMathNode[] nodes )
            => AddNodesHighlight( false, nodes );

        public void AddNodesHighlight( bool onlyCorElem, params IVisualMathNode[] nodes )
        {
            var vmNodes = new VisualMathNode[nodes.Length];
            for (int i = 0; i < nodes.Length; i++)
                vmNodes[i] = (VisualMathNode)nodes[i];

            // One highlighter covers all the given nodes. It is rooted at the region's root node,
            // or at the region when that root is not a VisualMathNode, through the fallback in
            // CreateNodeHighlighter.
            this._operandHighlighters.Add(
                    this.CreateNodeHighlighter(
                        onlyCorElem,
                        this.Region.RootNode as VisualMathNode,
                        HighlightCornerStyle.Rounded,
                        vmNodes )
               );
        }

        /// <inheritdoc/> 
        public void RemoveNodeHighlights()
        {
            foreach (var node in this._operandHighlighters)
                node.Remove();

            this._operandHighlighters.Clear();
        }

        public void ShowOperatorHighlight( bool show )
        {
            // Only the node's arrow is toggled; the editor's clone is left as it is.
            this.EditNode.SymEvalSymbol.Visibility = show ? Visibility.Collapsed : Visibility.Visible;
            this.InvalidateVisual();
        }

        public IEnumerable<UIElement> Convert( IEnumerable<IVisualMathNode> unconverted )
        {
            // Flattens each node into its CoreElements; for a symbolic evaluation node these are
            // its arrow and its keywords operand. Elements are produced lazily as the highlighter
            // enumerates them.
            foreach (var element in unconverted)
                foreach (var uiElement in element.CoreElements)
                    yield return uiElement;
        }

        protected RubberBandHighlighter CreateNodeHighlighter( bool onlyCoreElem, UIElement root, HighlightCornerStyle style, params VisualMathNode[] node )
        {
            RubberBandHighlighter rbh;
            // With onlyCoreElem the band wraps just the core elements rather than whole nodes. A
            // null root falls back to the region.
            if (onlyCoreElem)
            {
                rbh = new RubberBandHighlighter(
                        root ?? this.Region,
                        this.Convert( node ) );
            }
            else
            {
                rbh = new RubberBandHighlighter(
                        root ?? this.Region,
                        node );
            }
            rbh.CornerStyle = style;
            BindHighlighterProperties( rbh );
            return rbh;
        }

        /// <inheritdoc/>
        protected override void OnCaretColorChanged( System.Drawing.Color color )
        {
            // A new caret color is applied to the clone when UpdateOperatorSymbols runs.
            this.UpdateOperatorSymbols();
        }

        #region Dependency Property changes callbacks

        private static void OnOperatorSelectedPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )             =>((VisualSymbolicEvaluationNodeEditor)d).OnOperatorSelectedChanged();
        private static void OnCaretOpacityPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )                => ((VisualSymbolicEvaluationNodeEditor)d).OnCaretOpacityChanged( (double)e.NewValue );
        #endregion
        #region Dependency Property changed events handlers

        private void OnOperatorSelectedChanged()
        {
            this.UpdateOperatorSymbols();
        }

        private void OnCaretOpacityChanged( double d )
        {
            this.UpdateOperatorSymbols();
        }

        #endregion
    }
}
