/*
 * Lays out a loop construct as a math node. The loop symbol and the first operand share a top row,
 * and the second operand sits below them with a left indent. A faint vertical line runs the full
 * height along the right side. MeasureOverride stores a vertical offset that ArrangeOverride and
 * TextBaselineY reuse, so measure must run before arrange. GetNodeAtPoint sends a click to the
 * line, the symbol or an operand by testing regions in a fixed order.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Valbeza;

namespace Valbeza.Controls.Internal
{
	internal class VisualLoopNode : VisualBinaryOperatorNode
	{
		private const double OPERATOR_PAD = 4;
		private const double BODY_LEFT_PAD = 8;

		private VisualSymbolNode _operator;
		private VerticalFence _operatorRightMinorPart;
		/// <summary>
		/// Set by MeasureOverride to half the extra height the vertical line adds beyond the
		/// stacked operands, so the operands and symbol are centered against it.
		/// </summary>
		private double _verticalOffset;

		public VisualLoopNode(string loopSymbol)
		{
			_operator = new VisualSymbolNode(loopSymbol, Valbeza.EquationEditor.Tree.SymbolMargin.None);
			SetOperatorFontProperties(_operator.MathFormat);

			Children.Add(_operator);

			// The line is sized from the operands in MeasureOverride and drawn at 0.3 opacity.
			_operatorRightMinorPart = VerticalFence.CreateVerticalLine();
			_operatorRightMinorPart.Opacity = 0.3;
			Children.Add(_operatorRightMinorPart);
		}

		public override double EffectiveBaselineY
		{
			// The alignment point is the bottom edge of the node, while the script baseline
			// (below) is its top.
			get { return DesiredSize.Height; }
		}

		public override double EffectiveScriptBaselineY
		{
			get { return 0; }
		}

		public override double TextBaselineY
		{
			get { return FirstMathNode.TextBaselineY + _verticalOffset; }
		}

		public override EquationEditor.View.IVisualMathNode Operator
		{
			get { return _operator; }
		}

		public override VisualMathNode OperatorElement
		{
			get { return _operator; }
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			FirstMathNode.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);
			SecondMathNode.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);
			// All children are measured without limits, so the node's size never depends on
			// availableSize.
			OperatorElement.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);

			Size innerContentSize = new Size()
			{
				Width = Math.Max(OperatorElement.DesiredSize.Width + OPERATOR_PAD + FirstMathNode.DesiredSize.Width,
									BODY_LEFT_PAD + SecondMathNode.DesiredSize.Width),
				Height = FirstMathNode.DesiredSize.Height + SecondMathNode.DesiredSize.Height
			};

			// The line gets the inner size so its height spans both operands. For example,
			// operands 20 and 30 high give an inner height of 50; if the line then measures 56
			// high, the offset is (56 - 50) / 2 = 3.
			_operatorRightMinorPart.ContentSize = innerContentSize; 
			_operatorRightMinorPart.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);

			Size contentSize = new Size()
			{
				Width = innerContentSize.Width + _operatorRightMinorPart.DesiredSize.Width,
				Height = _operatorRightMinorPart.DesiredSize.Height
			};

			// Offset applied to the operator and both operands so they are centered vertically
			// against _operatorRightMinorPart.
			_verticalOffset = (contentSize.Height - innerContentSize.Height) / 2;
			
			FireMeasureOverideCompleted();
			return contentSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// Puts the symbol at x 0 with its text baseline on TextBaselineY, which is level with
			// the first operand's text baseline.
			OperatorElement.Arrange(new Rect(new Point(0, TextBaselineY - OperatorElement.TextBaselineY),	
											 OperatorElement.DesiredSize)); 

			FirstMathNode.Arrange(new Rect(new Point(OperatorElement.DesiredSize.Width + OPERATOR_PAD, _verticalOffset), 
											   FirstMathNode.DesiredSize));

			// The second operand starts 8 to the right and directly under the first operand.
			SecondMathNode.Arrange(new Rect(new Point(BODY_LEFT_PAD, _verticalOffset + FirstMathNode.DesiredSize.Height),	
											    SecondMathNode.DesiredSize));

			// arrange minor part to be directly to the right of the big piece.
			_operatorRightMinorPart.Arrange(new Rect(new Point(_operatorRightMinorPart.ContentSize.Width, 0),
												     _operatorRightMinorPart.DesiredSize));

			// Returns the measured size rather than finalSize.
			return DesiredSize;
		}
		
		internal override HitTestResult GetNodeAtPoint(Point hitPoint)
		{
			// see if we fall into the tall trailing part for easy visual target
			Point bluePoint = TransformToDescendant(_operatorRightMinorPart).Transform(hitPoint);
			// Each test converts the point into one child's coordinates, and the order matters. A
			// point at or past the line's left edge counts as the loop's right side before any
			// operand is checked.
			if (bluePoint.X >= 0)
				return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.None, hitPoint);

			// see if we fall into the big operator symbol
			Point symbolPoint = TransformToDescendant(OperatorElement).Transform(hitPoint);
			if (symbolPoint.X <= 0)
				return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.None, hitPoint);

			// see if we fall into the lower limit
			Point lowerLimitPoint = TransformToDescendant(SecondMathNode).Transform(hitPoint);
			// Any point at or below the top of the second operand goes to it, whatever its X.
			if (lowerLimitPoint.Y >= 0)
				return SecondMathNode.GetNodeAtPoint(lowerLimitPoint);

			// see if we fall into the upper limit
			Point upperLimitPoint = TransformToDescendant(FirstMathNode).Transform(hitPoint);
			if (upperLimitPoint.X + 2 >= 0)		// +2 so we can click on digits all the way to left edge
				return FirstMathNode.GetNodeAtPoint(upperLimitPoint);

			// Reached for points above the second operand and more than 2 units left of the first
			// operand, such as over the symbol itself.
			return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
		}

		public void SetVisibilityOfOperatorSymbol(Visibility visibility)
		{
			// The symbol and the vertical line are always hidden or shown together.
			_operator.Visibility = visibility;
			_operatorRightMinorPart.Visibility = visibility;
		}
	}
}
