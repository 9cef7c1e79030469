/*
 * Lays out a for-loop node in three slots: the "for" symbol, slot 0, the "∊" symbol and slot 1 sit
 * on one header line, and slot 2 sits below them, indented. A faint vertical line runs down the
 * right side and spans the whole content. MeasureOverride computes every child's position into
 * fields, and ArrangeOverride only reads them back, so measure must run before arrange. All three
 * slots must be filled through the indexer before the node is measured.
 */
using System.Windows;
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
	internal class VisualForLoopNode : VisualMathNode
	{
		private const double OPERATOR_PAD = 4d;
		private const double BODY_LEFT_PAD = 8d;

		private VisualSymbolNode _forOperator;
		private VisualSymbolNode _inOperator;
		private VerticalFence _operatorRightMinorPart;

		/// <summary>
		/// Set in MeasureOverride; TextBaselineY adds it, so that value is only current after a
		/// measure pass.
		/// </summary>
		private double _verticalOffset;
		/// <summary>
		/// Slots 0, 1 and 2 stay null until they are assigned through the indexer, and
		/// MeasureOverride dereferences every one of them.
		/// </summary>
		private readonly VisualMathNode[] _nodeChildren;

		public VisualForLoopNode()
		{
			_nodeChildren = new VisualMathNode[3];
			_forOperator = new VisualSymbolNode("for", default(SymbolMargin));
			SetOperatorFontProperties(_forOperator.MathFormat);
			Children.Add(_forOperator);

			_inOperator = new VisualSymbolNode("∊", default(SymbolMargin));
			SetOperatorFontProperties(_inOperator.MathFormat);
			Children.Add(_inOperator);

			_operatorRightMinorPart = VerticalFence.CreateVerticalLine();
			_operatorRightMinorPart.Opacity = 0.3;
			Children.Add(_operatorRightMinorPart);
		}

		public VisualMathNode[] NodeChildren
		{
			get { return _nodeChildren; }
		}

		public VisualSymbolNode ForOperator
		{
			get { return _forOperator; }
		}

		public VisualSymbolNode InOperator
		{
			get { return _inOperator; }
		}

		public override IVisualMathNode[] NavigatableParts
		{
			get { return new IVisualMathNode[] { ForOperator, InOperator }; }
		}

		public override double EffectiveBaselineY
		{
			// The baseline is the bottom edge, so the whole node sits above the surrounding line.
			get { return DesiredSize.Height; }
		}

		public override double EffectiveScriptBaselineY
		{
			get { return 0.0; }
		}

		public override double TextBaselineY
		{
			// The header line aligns on slot 1's text baseline, shifted down by the centring
			// offset.
			get { return _nodeChildren[1].TextBaselineY + _verticalOffset; }
		}

		public override IVisualMathNode this[int index]
		{
			get { return _nodeChildren[index]; }
			set
			{
				// An index above 2 is rejected here; a negative index fails later on the array
				// access.
				if (index > 2)
				{
					throw new System.InvalidOperationException("For loop has only 3 children.");
				}

				VisualMathNode node = value as VisualMathNode;
				_nodeChildren[index] = node;
				Children.Add(node);
			}
		}

		private Point _forOperatorTopLeft;
		private Point _inOperatorTopLeft;
		private Point _firstChildTopLeft;
		private Point _secondChildTopLeft;
		private Point _thirdChildTopLeft;
		private Point _operatorRightMinorPartTopLeft;

		public Point ForOperatorTopLeft
		{
			get { return _forOperatorTopLeft; }
		}

		public Point InOperatorTopLeft
		{
			get { return _inOperatorTopLeft; }
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			_nodeChildren[0].Measure(WpfUtils.SizeInfinity);
			_nodeChildren[1].Measure(WpfUtils.SizeInfinity);
			_nodeChildren[2].Measure(WpfUtils.SizeInfinity);
			_forOperator.Measure(WpfUtils.SizeInfinity);
			_inOperator.Measure(WpfUtils.SizeInfinity);

			Size desiredVisualSize = new Size();
			// Width is the wider of the header line and the indented body. For example, "for" 20,
			// slot 0 10, "∊" 8, slot 1 30 gives 20+4+10+4+8+4+30 = 80; a body of 50 gives 8+50 =
			// 58; the result is 80.
			desiredVisualSize.Width = System.Math.Max(_forOperator.DesiredSize.Width + OPERATOR_PAD + _nodeChildren[0].DesiredSize.Width + OPERATOR_PAD + _inOperator.DesiredSize.Width + OPERATOR_PAD + _nodeChildren[1].DesiredSize.Width, BODY_LEFT_PAD + _nodeChildren[2].DesiredSize.Width);
			// Only slots 1 and 2 add height; the operators and slot 0 are placed on slot 1's
			// baseline rather than stacked.
			desiredVisualSize.Height = _nodeChildren[1].DesiredSize.Height + _nodeChildren[2].DesiredSize.Height;

			// The fence is sized to the content before it is measured, and its measured height
			// becomes the node's height.
			_operatorRightMinorPart.ContentSize = desiredVisualSize;
			_operatorRightMinorPart.Measure(WpfUtils.SizeInfinity);

			Size desiredSize = new Size();
			desiredSize.Width = desiredVisualSize.Width + _operatorRightMinorPart.DesiredSize.Width;
			desiredSize.Height = _operatorRightMinorPart.DesiredSize.Height;

			// Centres the content inside the fence's height: a fence of 70 around content of 60
			// gives an offset of 5.
			_verticalOffset = (desiredSize.Height - desiredVisualSize.Height) / 2.0;

			// Prepare the arrangement.
			double offsetX = 0.0;
			// TextBaselineY already uses the offset computed above, so this step must follow it;
			// subtracting each piece's own baseline lines their text up.
			double offsetY = TextBaselineY - _forOperator.TextBaselineY;
			_forOperatorTopLeft = new Point(offsetX, offsetY);
			offsetX += OPERATOR_PAD + _forOperator.DesiredSize.Width;

			offsetY = TextBaselineY - _nodeChildren[0].TextBaselineY;
			_firstChildTopLeft = new Point(offsetX, offsetY);
			offsetX += OPERATOR_PAD + _nodeChildren[0].DesiredSize.Width;

			offsetY = TextBaselineY - _inOperator.TextBaselineY;
			_inOperatorTopLeft = new Point(offsetX, offsetY);
			offsetX += OPERATOR_PAD + _inOperator.DesiredSize.Width;

			offsetY = _verticalOffset;
			_secondChildTopLeft = new Point(offsetX, offsetY);
			// The body starts a new row at the left pad, directly below slot 1.
			offsetX = BODY_LEFT_PAD;
			offsetY += _nodeChildren[1].DesiredSize.Height;
			_thirdChildTopLeft = new Point(offsetX, offsetY);

			// The fence sits immediately right of the content width.
			offsetX = _operatorRightMinorPart.ContentSize.Width;
			offsetY = 0.0;
			_operatorRightMinorPartTopLeft = new Point(offsetX, offsetY);

			FireMeasureOverideCompleted();
			return desiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			_forOperator.Arrange(new Rect(_forOperatorTopLeft, _forOperator.DesiredSize));
			_nodeChildren[0].Arrange(new Rect(_firstChildTopLeft, _nodeChildren[0].DesiredSize));
			_inOperator.Arrange(new Rect(_inOperatorTopLeft, _inOperator.DesiredSize));
			_nodeChildren[1].Arrange(new Rect(_secondChildTopLeft, _nodeChildren[1].DesiredSize));
			_nodeChildren[2].Arrange(new Rect(_thirdChildTopLeft, _nodeChildren[2].DesiredSize));
			_operatorRightMinorPart.Arrange(new Rect(_operatorRightMinorPartTopLeft, _operatorRightMinorPart.DesiredSize));

			// Returns the measured size and ignores finalSize.
			return DesiredSize;
		}

		internal override HitTestResult GetNodeAtPoint(Point hitPoint)
		{
			// Tests run right to left and bottom to top, so each test checks one coordinate only:
			// the earlier tests have already ruled out the regions right of or below it.
			Point pTestResult = TransformToDescendant(_operatorRightMinorPart).Transform(hitPoint);
			if (pTestResult.X >= 0)
			{
				// Any point at or beyond the fence's left edge maps to the node's right side.
				return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.None, hitPoint);
			}

			pTestResult = TransformToDescendant(_forOperator).Transform(hitPoint);
			if (pTestResult.X <= 0)
			{
				return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.None, hitPoint);
			}

			pTestResult = TransformToDescendant(_nodeChildren[2]).Transform(hitPoint);
			if (pTestResult.Y >= 0)
			{
				return _nodeChildren[2].GetNodeAtPoint(pTestResult);
			}

			pTestResult = TransformToDescendant(_nodeChildren[1]).Transform(hitPoint);
			if (pTestResult.X >= 0)
			{
				return _nodeChildren[1].GetNodeAtPoint(pTestResult);
			}

			pTestResult = TransformToDescendant(_inOperator).Transform(hitPoint);
			if (pTestResult.X >= 0)
			{
				return new VisualMathNodeHitTestResult(this, Direction.None, Direction.Right, hitPoint);
			}

			pTestResult = TransformToDescendant(_nodeChildren[0]).Transform(hitPoint);
			if (pTestResult.X >= 0)
			{
				return _nodeChildren[0].GetNodeAtPoint(pTestResult);
			}

			// Reached only when the point lies left of slot 0 but right of the "for" symbol.
			return new VisualMathNodeHitTestResult(this, Direction.None, Direction.Left, hitPoint);
		}

		/// <summary>
		/// Shows or hides the two symbols and the fence together; the slot children are not
		/// affected.
		/// </summary>
		public void SetVisibilityOfOperatorSymbol(Visibility visibility)
		{
			_forOperator.Visibility = visibility;
			_inOperator.Visibility = visibility;
			_operatorRightMinorPart.Visibility = visibility;
		}
	}

}
