using System.Windows;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Lays out a derivative: the derivative sign (part 0, the fraction d/d), the variable (child
    /// 0) and the order (child 1) in the sign's denominator at its base-operands offset, and the
    /// expression (child 2) right of the sign on its baseline.
    /// </summary>
    internal class DerivativeLayoutManager : VisualLayoutManager
    {
        private const double Padding = 2;

        public DerivativeLayoutManager(LayoutItem[] childItems, LayoutItem[] operatorPartItems, MathNodeDescriptor descriptor)
            : base(childItems, operatorPartItems)
        {
            Descriptor = descriptor;
        }

        public MathNodeDescriptor Descriptor { get; }

        /// <summary>
        /// How far the sign is lifted so the order sits as a superscript of the variable.
        /// </summary>
        public double DerivativeSymbolVerticalOffset { get; set; }

        /// <summary>
        /// Where, in the sign, the variable and the order start.
        /// </summary>
        public Point BaseOperandsOffset { get; set; }

        public Rect VariableOperandRect => _childItems[0].Rect;

        public Rect OrderOperandRect => _childItems[1].Rect;

        public Rect ExpressionOperandRect => _childItems[2].Rect;

        public Rect OperatorSymbolRect => _operatorPartItems[0].Rect;

        public override void Arrange()
        {
            _operatorPartItems[0].Rect.Location = new Point(0, 0);
            _baseline = _operatorPartItems[0].TextBaselineOffset;
            _childItems[0].Rect.Location = new Point(BaseOperandsOffset.X, BaseOperandsOffset.Y);
            _childItems[1].Rect.Location = new Point(BaseOperandsOffset.X + VariableOperandRect.Width, BaseOperandsOffset.Y - DerivativeSymbolVerticalOffset);
            _childItems[2].Rect.Location = new Point(OperatorSymbolRect.Width + Padding, _baseline - _childItems[2].TextBaselineOffset);
        }
    }
}
