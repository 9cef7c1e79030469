/*
 * Edits an eval node as a binary operator: when created, it highlights the operator and both
 * operands, and its highlighters take colour and opacity from the nearest-neighbour settings.
 */
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    internal class VisualEvalNodeEditor : VisualBinaryOperatorNodeEditor, IVisualEvalNodeEditor
    {
        public VisualEvalNodeEditor(VisualEvalNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
            ShowOperatorHighlight(true);
            SetNodeHighlights(editNode.FirstOperand, editNode.SecondOperand);
        }

        /// <summary>
        /// Overrides the base hook so eval-node highlighters use the NearestNeighbor colour and
        /// opacity settings.
        /// </summary>
        protected override void BindHighlighterProperties(RubberBandHighlighter highlighter)
        {
            WpfUtils.BindToSetting(MathcadSettings.Instance, highlighter, RubberBandHighlighter.ColorProperty, "NearestNeighborColor");
            WpfUtils.BindToSetting(MathcadSettings.Instance, highlighter, RubberBandHighlighter.OpacityProperty, "NearestNeighborOpacity");
        }
    }
}
