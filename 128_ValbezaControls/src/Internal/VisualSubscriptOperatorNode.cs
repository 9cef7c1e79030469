using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Internal implementation of a <see cref="VisualMathNode"/> that represents a subscript operator 
    /// node in a math expression notation. Subscript nodes are composed by of three visual 
    /// components: the subscript operator drawing (or symbol), the left operand, and the 
    /// right operand.
    /// </summary>
    internal class VisualSubscriptOperatorNode : VisualLinearBinaryOperatorNode
    {
        /// <summary>
        /// Measured offsets cached by MeasureOverride and consumed by ArrangeOverride, so measure
        /// must run before arrange.
        /// </summary>
        private double _stapleTop;
        private double _secondOperandTop;
        private double _effectiveBaseline;

        /// <summary>
        /// Creates a new instance of a <see cref="VisualSubscriptOperatorNode"/> class,
        /// </summary>
        public VisualSubscriptOperatorNode() : base( new VisualSymbolNode( '\u228F' ) )
        {
            // The operator symbol is drawn at script size, not at the node's own font size.
            SetOperatorSymbolFontSize( this.MathFormat );
        }

        private void SetOperatorSymbolFontSize( IMathFormat mathFormat )
        {
            // Writes to the operator element's own format; called again from
            // HandleMathFormatChanged so the symbol follows font size changes.
            this.fi.MathFormat.FontSize = VisualMathNode.FontManager.GetScaledFontSize( mathFormat, FontConstants.ScriptFontSizeRatio );
        }

        /// <inheritdoc cref="VisualMathNode.CoreElements" />
        public override IEnumerable<UIElement> CoreElements
        {
            get
            {
                // Only the operator and the subscript are core elements; the first operand is left
                // out of this node's core highlight.
                yield return this.OperatorElement;
                yield return this.SecondOperand;
            }
        }

        /// <inheritdoc cref="VisualMathNode.TextBaselineY" />
        public override double TextBaselineY => this.FirstMathNode.TextBaselineY;

        /// <inheritdoc/>
        public override double EffectiveBaselineY => this._effectiveBaseline;

        /// <inheritdoc cref="VisualMathNode.EffectiveScriptBaselineY" />
        public override double EffectiveScriptBaselineY => this.FirstMathNode.EffectiveScriptBaselineY;

        /// <inheritdoc/>
        public override void ModifyChildMathFormat( int childIndex, MathFormatValues childMathFormat )
        {
            // Only the right operand (index 1) is shrunk to script size; the left operand keeps
            // the inherited format.
            if (childIndex == 1)
                childMathFormat.FontSize = VisualMathNode.FontManager.GetScaledFontSize( this.MathFormat, FontConstants.ScriptFontSizeRatio );
        }

        protected override void OnSecondOperandChanged( DependencyPropertyChangedEventArgs e )
        {
            base.OnSecondOperandChanged( e );

            var autoScaledFontSize = VisualMathNode.FontManager.GetScaledFontSize( this.MathFormat, FontConstants.ScriptFontSizeRatio );

            // ModifyChildMathFormat should already have scaled the new subscript, so its size must
            // equal the script size computed here.
            DebugTools.DevAssert( this.SecondMathNode.MathFormat.FontSize == autoScaledFontSize );
        }

        /// <inheritdoc/>
        protected override Size MeasureOverride( Size availableSize )
        {
            var argument = this.FirstMathNode;
            var exponentBase = this.SecondMathNode;

            // All three children are measured before any offset is read from their DesiredSize or
            // baselines.
            argument.Measure( availableSize );
            this.fi.Measure( availableSize );
            exponentBase.Measure( availableSize );

            // Position of the top of the operator symbol 
            _stapleTop = argument.DesiredSize.Height;
            // Position of the top of the second operand
            _secondOperandTop = argument.EffectiveBaselineY;

            // Width ignores the symbol because it is placed inside the first operand's width,
            // ending at its right edge.
            double width = argument.DesiredSize.Width + exponentBase.DesiredSize.Width;
            // Height is whichever reaches lower: the subscript below the first operand's baseline
            // or the symbol below the whole first operand.
            double height = Math.Max( _secondOperandTop + exponentBase.DesiredSize.Height, _stapleTop + this.fi.DesiredSize.Height );
            // The node's effective baseline is the subscript's own, shifted by where the subscript
            // starts.
            _effectiveBaseline = _secondOperandTop + exponentBase.EffectiveBaselineY;

            FireMeasureOverideCompleted();

            return new Size( width, height );
        }

        /// <inheritdoc/>
        protected override Size ArrangeOverride( Size finalSize )
        {
            var argument = this.FirstMathNode;
            var exponentBase = this.SecondMathNode;

            // The first operand sits at the origin with its measured size.
            argument.Arrange( new Rect( argument.DesiredSize ) );

            // The operator symbol ends at the right border of the first operand.
            double stapleLeft = argument.DesiredSize.Width - this.fi.DesiredSize.Width;
            // A symbol wider than the first operand gives a negative left and sticks out to the
            // left.
            this.fi.Arrange( new Rect( new Point( stapleLeft, _stapleTop ), this.fi.DesiredSize ) );

            // The second operand goes behind the first operand 
            double argumentArrangeRight = argument.DesiredSize.Width;
            Point argumentArrangePoint = new Point( argumentArrangeRight, _secondOperandTop );
            exponentBase.Arrange( new Rect( argumentArrangePoint, exponentBase.DesiredSize ) );

            return this.DesiredSize;
        }

        ///<inheritdoc/>
        internal override HitTestResult GetNodeAtPoint( Point hitPoint )
        {
            VisualSymbolNode operatorNode = this.OperatorElement as VisualSymbolNode;
            Rect symbolBounds;
            if (operatorNode != null)
                symbolBounds = operatorNode.SymbolBounds;
            else
                symbolBounds = new Rect( new Size( this.OperatorElement.Width, this.OperatorElement.Height ) );

            Point symbolPoint = TransformToDescendant( this.OperatorElement ).Transform( hitPoint );
            bool hitSymbol = symbolBounds.Contains( symbolPoint );

            // A hit on the symbol itself selects this whole node.
            if (hitSymbol)
                return new VisualMathNodeHitTestResult( this, Direction.Down, Direction.Down, hitPoint );

            // Right of the node and above the symbol: treated as entering this node from the
            // right.
            if (hitPoint.X > this.ActualWidth && symbolPoint.Y < symbolBounds.Top)
                return new VisualMathNodeHitTestResult( this, Direction.Right, Direction.Down, hitPoint );

            // Tests are in the symbol's coordinate space: anything left of it, or above it and not
            // right of it, belongs to the first operand.
            bool firstChildBounds = symbolPoint.X < symbolBounds.Left || (symbolPoint.Y < symbolBounds.Top && symbolPoint.X <= symbolBounds.Right);
            bool secondChildBounds = symbolPoint.X > symbolBounds.Right;

            if (firstChildBounds)
            {
                var trans = TransformToDescendant( this.FirstMathNode );
                return this.FirstMathNode.GetNodeAtPoint( trans.Transform( hitPoint ) );
            }
            else if (secondChildBounds)
            {
                var trans = TransformToDescendant( this.SecondMathNode );
                return this.SecondMathNode.GetNodeAtPoint( trans.Transform( hitPoint ) );
            }

            // Points under the symbol but inside its horizontal span fall back to selecting this
            // node.
            return new VisualMathNodeHitTestResult( this, Direction.Down, Direction.Down, hitPoint );
        }

        public override void HandleMathFormatChanged( DependencyPropertyChangedEventArgs e )
        {
            base.HandleMathFormatChanged( e );

            // Base handling runs first so the symbol size is taken from the updated format.
            SetOperatorSymbolFontSize( this.MathFormat );
        }
    }
}
