using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Internal implementation of a <see cref="VisualMathNode"/> that represents an superscript 
    /// binary operator node in a math expression notation. These nodes are composed of three 
    /// visual components: the superscript operator drawing (or symbol), the left operand, and the 
    /// right operand.
    /// </summary>
    /// <typeparam name="OperatorType">The type of element to use to visualize the superscript
    /// binary operator.</typeparam>
    internal class VisualSuperscriptBinaryNode<OperatorType> : VisualLinearBinaryOperatorNode<OperatorType> 
        where OperatorType : VisualSymbolNode, new()
    {
        /// <summary>
        /// Vertical shift applied to the first operand's baselines; set by derived layout code.
        /// </summary>
        protected double _pushFirstOpDown;

        /// <inheritdoc/>
        public override IEnumerable<UIElement> CoreElements
        {
            get
            {
                yield return this.OperatorElement;
                yield return this.SecondOperand;
            }
        }

        /// <inheritdoc/>
        public override double TextBaselineY => this.FirstMathNode.TextBaselineY + _pushFirstOpDown;
    
        /// <inheritdoc/>
        public override double EffectiveBaselineY => this.FirstMathNode.EffectiveBaselineY + _pushFirstOpDown;
            
        /// <inheritdoc cref="VisualMathNode.EffectiveScriptBaselineY" />
        public override double EffectiveScriptBaselineY => this.SecondMathNode.EffectiveScriptBaselineY;

        /// <inheritdoc/>
        public override void ModifyChildMathFormat( int childIndex, MathFormatValues childMathFormat )
        {
            // Only the superscript (index 1) is scaled to script size; the base keeps the
            // inherited format.
            if (childIndex == 1)
                childMathFormat.FontSize = VisualMathNode.FontManager.GetScaledFontSize( this.MathFormat, FontConstants.ScriptFontSizeRatio );
        }

        protected override void OnSecondOperandChanged( DependencyPropertyChangedEventArgs e )
        {
            base.OnSecondOperandChanged( e );

            var autoScaledFontSize = VisualMathNode.FontManager.GetScaledFontSize( this.MathFormat, FontConstants.ScriptFontSizeRatio );

            // The new superscript must already carry the script size applied by
            // ModifyChildMathFormat.
            DebugTools.DevAssert( this.SecondMathNode.MathFormat.FontSize == autoScaledFontSize );
        }
    }
}
