/*
 * Lays out an n-ary construct as a vertical stack of rows. Each operator symbol sits left of one
 * operand, and a second operand follows on the next row, indented by BODY_LEFT_PAD. With an odd
 * operand count, the last operator has a row of its own and only one operand under it. A faint
 * vertical line stands to the right of all rows. BuildChildren sizes the arrays first;
 * MeasureOverride computes every position, ArrangeOverride applies them, and GetNodeAtPoint reads
 * the same stored positions to map a point to an operand or an edge.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Visibility=System.Windows.Visibility;
using Valbeza.Wpf;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
	internal class VisualPairNaryNode: VisualMathNode, IVisualPairNaryNode
	{
		/// <summary>
		/// Horizontal gap between an operator symbol and the operand on its row.
		/// </summary>
		const double OPERATOR_PAD = 4;
		/// <summary>
		/// Left indent of each operand row below an operator, including the lone operand under a
		/// last symbol.
		/// </summary>
		const double BODY_LEFT_PAD = 8;

		/// <summary>
		/// Vertical line drawn to the right of the whole stack; its ContentSize is set to the
		/// stacked block's size so its height follows the rows.
		/// </summary>
		VerticalFence _operatorRightMinorPart;
		Point _operatorRightMinorPartTopLeft;
		/// <summary>
		/// One symbol per operator row, (childCount + 1) / 2 in all, recreated by
		/// PrepareVisualChildren.
		/// </summary>
		VisualSymbolNode[] _operatorParts;

		/// <summary>
		/// Filled by MeasureOverride and read by ArrangeOverride, GetNodeAtPoint and the editor
		/// adorner through OperatorPartstopLeft.
		/// </summary>
		Point[] _operatorPartsTopLeft;

		/// <summary>
		/// Top-left of each operand, indexed like _nodeChildren.
		/// </summary>
		Point[] _operandsTopLeft;

		/// <summary>
		/// Space above the stacked rows that centres them within the fence's height; TextBaselineY
		/// adds it too.
		/// </summary>
		double _verticalOffset;

		VisualMathNode[] _nodeChildren;

		string _firstOperatorPartSymbol;
		string _middleOperatorPartsSymbol;
		string _lastOperatorPartSymbol;

		/// <summary>
		/// True when the operand count is odd, so the last operator has a single operand placed on
		/// the row below it.
		/// </summary>
		bool _hasLastSymbol;

		/// <summary>
		/// The three symbols are kept until PrepareVisualChildren knows how many operators are
		/// needed; the fence is added to Children at once with reduced opacity.
		/// </summary>
		public VisualPairNaryNode(string firstOperatorPartSymbol, string middleOperatorPartsSymbol, string lastOperatorPartSymbol)
		{
			_firstOperatorPartSymbol = firstOperatorPartSymbol;
			_middleOperatorPartsSymbol = middleOperatorPartsSymbol;
			_lastOperatorPartSymbol = lastOperatorPartSymbol;

			_operatorRightMinorPart = VerticalFence.CreateVerticalLine();
			_operatorRightMinorPart.Opacity = 0.3;
			Children.Add(_operatorRightMinorPart);
		}
		/// <summary>
		/// The bottom edge is reported as the baseline and the top edge as the script baseline.
		/// </summary>
		public override double EffectiveBaselineY
		{
			get
			{
				return DesiredSize.Height;
			}
		}
		public override double EffectiveScriptBaselineY
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Follows the first operand's text baseline shifted by the centring offset, so it needs at
		/// least one operand and a completed measure.
		/// </summary>
		public override double TextBaselineY
		{
			get
			{
				return _nodeChildren[0].TextBaselineY + _verticalOffset;
			}
		}
		/// <summary>
		/// PrepareVisualChildren runs first so that _nodeChildren, which the indexer reads and
		/// writes, exists with the right length before base.BuildChildren receives the children.
		/// </summary>
		public override void BuildChildren(IVisualMathNode[] children)
		{
			PrepareVisualChildren(children.Length);
			base.BuildChildren(children);
		}
		void PrepareVisualChildren(int childCount)
		{
			_nodeChildren = new VisualMathNode[childCount]; // So that we may index it without casting to IVisualMathNode NodeChildren[]

			// Prepare for the flattened operand layout with known length and don't forget about the operator parts
			_operandsTopLeft = new Point[childCount];

			// Example: 4 operands give 2 operators, each with a pair; 5 give 3, the last taking
			// only operand 4.
			var operatorLength = (childCount + 1) / 2;
			_operatorParts = new VisualSymbolNode[operatorLength];
			_operatorPartsTopLeft = new Point[operatorLength];

			_hasLastSymbol = childCount % 2 == 1;

			VisualSymbolNode symbolNode;
			for (int i = 0; i < operatorLength; i++)
			{
				// Index 0 always gets the first symbol, even when it is also the last operator of
				// an odd count, such as with a single operand.
				if (i == 0)
					symbolNode = new VisualSymbolNode(_firstOperatorPartSymbol);
				else if (i == operatorLength-1 && _hasLastSymbol)
					symbolNode = new VisualSymbolNode(_lastOperatorPartSymbol);
				else
					symbolNode = new VisualSymbolNode(_middleOperatorPartsSymbol);

				SetOperatorFontProperties(symbolNode.MathFormat);
				_operatorParts[i] = symbolNode;
				Children.Add(symbolNode);
			}
		}
		public IVisualMathNode[] NodeChildren
		{
			get
			{
				IVisualMathNode[] nodes = _nodeChildren;
				return nodes;
			}
		}
		public IVisualMathNode[] OperatorParts
		{
			get
			{
				IVisualMathNode[] nodes = _operatorParts;
				return nodes;
			}
		}
		public Point[] OperatorPartstopLeft
		{
			get
			{
				return _operatorPartsTopLeft;
			}
		}
		public override IVisualMathNode this[int index]
		{
			get
			{
				return _nodeChildren[index];
			}
			set
			{
				VisualMathNode visualNode = value as VisualMathNode;
				// A previous child at this index is taken out of Children before the new one is
				// added.
				if (_nodeChildren[index] != null)
					Children.Remove(_nodeChildren[index]);
				_nodeChildren[index] = visualNode;
				Children.Add(visualNode);
			}
		}
		/// <summary>
		/// Measures all children at infinite size, sums row heights and takes the widest row, sizes
		/// the fence around that block, then stores every child's top-left for ArrangeOverride.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			// Measure the children
			int operandCount = _nodeChildren.Length;
			int operatorCount = _operatorParts.Length;

			for (int i = 0; i < operandCount; i++)
			{
				_nodeChildren[i].Measure(WpfUtils.SizeInfinity);
			}

			for (int i = 0; i < operatorCount; i++)
			{
				_operatorParts[i].Measure(WpfUtils.SizeInfinity);
			}
			Size nodePartialSize = new Size(0, 0);
			double maxNodeInpairWidth;
			double currentPairHeight;
			double currentPairWidth;
			// Row widths, e.g. operator 10 wide and operand 0 of width 20 give 10 + 4 + 20 = 34;
			// operand 1 of width 30 gives 8 + 30 = 38, so the block is 38 wide.
			for (int i = 0; i < operatorCount; i++)
			{
				// A last symbol's row holds only the symbol; its single operand is stacked below
				// it.
				if (i == operatorCount-1 && _hasLastSymbol)
				{
					currentPairWidth = _operatorParts[i].DesiredSize.Width;
					currentPairHeight = _operatorParts[i].DesiredSize.Height;

					maxNodeInpairWidth = BODY_LEFT_PAD + _nodeChildren[i * 2].DesiredSize.Width;
					nodePartialSize.Height += (currentPairHeight + _nodeChildren[i * 2].DesiredSize.Height);
				}
				else
				{
					currentPairWidth = _operatorParts[i].DesiredSize.Width + OPERATOR_PAD + _nodeChildren[i * 2].DesiredSize.Width;
					currentPairHeight = _nodeChildren[i * 2].DesiredSize.Height;
					maxNodeInpairWidth = BODY_LEFT_PAD + _nodeChildren[i * 2 + 1].DesiredSize.Width;
					nodePartialSize.Height += (currentPairHeight + _nodeChildren[i * 2 + 1].DesiredSize.Height);
				}
				nodePartialSize.Width = Math.Max(nodePartialSize.Width, Math.Max(currentPairWidth, maxNodeInpairWidth));
			}

			_operatorRightMinorPart.ContentSize = nodePartialSize;
			_operatorRightMinorPart.Measure(WpfUtils.SizeInfinity);


			// Calculate final size
			Size finalSize = new Size();
			// Final height is the fence's, which can exceed the block; the excess is split above
			// and below via _verticalOffset.
			finalSize.Width = nodePartialSize.Width + _operatorRightMinorPart.DesiredSize.Width;
			finalSize.Height = _operatorRightMinorPart.DesiredSize.Height;

			// Since _minorOperatorPart has bigger default height - center the major content vertically
			//   Note: Assumes the entire element is centered vertically
			_verticalOffset = (finalSize.Height - nodePartialSize.Height)/2;

			// Determine node's and operator arrange coords
			double operatorLeft = 0;
			double nodeLeft = operatorLeft + BODY_LEFT_PAD;
			// Running y cursor starting below the centring space; each row advances it by the
			// heights of what it holds.
			double verticalOffset = _verticalOffset;


			for (int i = 0; i < operatorCount; i++)
			{

				if (i == operatorCount-1 && _hasLastSymbol)
				{
					_operatorPartsTopLeft[i] = new Point(operatorLeft, verticalOffset);
					verticalOffset += _operatorParts[i].DesiredSize.Height;
					_operandsTopLeft[i*2] = new Point(nodeLeft, verticalOffset);
					verticalOffset += _nodeChildren[i * 2].DesiredSize.Height;
				}
				else
				{
					// Align operator with node above the operator taking into account the operator's and node's origins
					_operatorPartsTopLeft[i] = new Point(operatorLeft, verticalOffset + _nodeChildren[i * 2].TextBaselineY - _operatorParts[i].TextBaselineY);
					_operandsTopLeft[i * 2] = new Point(operatorLeft + _operatorParts[i].DesiredSize.Width + OPERATOR_PAD, verticalOffset);

					verticalOffset += _nodeChildren[i * 2].DesiredSize.Height;

					// Align the node with node above the operator
					_operandsTopLeft[i * 2 + 1] = new Point(nodeLeft, verticalOffset);
					verticalOffset += _nodeChildren[i * 2 + 1].DesiredSize.Height;
				}
			}



			// The fence sits just right of the block, at its top.
			_operatorRightMinorPartTopLeft = new Point(_operatorRightMinorPart.ContentSize.Width, 0);

			FireMeasureOverideCompleted();

			return finalSize;
		}

		/// <summary>
		/// Places children at the positions stored by MeasureOverride, so a measure pass must come
		/// first; returns DesiredSize whatever finalSize is.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			int operandCount = _nodeChildren.Length;
			int operatorCount = _operatorParts.Length;

			for (int i = 0; i < operatorCount; ++i)
			{
				_operatorParts[i].Arrange(new Rect(_operatorPartsTopLeft[i], _operatorParts[i].DesiredSize));
			}
			for (int i = 0; i < operandCount; ++i)
			{
				_nodeChildren[i].Arrange(new Rect(_operandsTopLeft[i], _nodeChildren[i].DesiredSize));
			}

			_operatorRightMinorPart.Arrange(new Rect(_operatorRightMinorPartTopLeft, _operatorRightMinorPart.DesiredSize));
			
			return DesiredSize;
		}

		/// <summary>
		/// Tests in order: at or right of the fence, left of the first operator, then finds the row
		/// band holding hitPoint.Y and passes the point to an operand when it falls inside one.
		/// </summary>
		internal override HitTestResult GetNodeAtPoint(Point hitPoint)
		{
			// Are we at the right side of operator?
			Point transform = TransformToDescendant(_operatorRightMinorPart).Transform(hitPoint);
			// X >= 0 in the fence's coordinates means the point is at or right of the fence's left
			// edge.
			if (transform.X >= 0)
				return new VisualMathNodeHitTestResult(this, Direction.Right, default(int?), hitPoint);

			// Are we above the operator?
			transform = TransformToDescendant(_operatorParts[0]).Transform(hitPoint);
			if (transform.X <= 0)
				return new VisualMathNodeHitTestResult(this, Direction.Left, default(int?), hitPoint);

			// Otherwise we should be over an operand, determine which one
			int index = 0;
			int operatorLength = _operatorParts.Length;
			// Bands run from one operator row's top to the next; the first starts at −∞ and the
			// last ends at +∞, so every Y lands in a band, and the first match wins on a shared
			// edge.
			for (int i = 0; i < operatorLength; i++)
			{
				double top, down;

				if (i == 0)
				{
					top = double.NegativeInfinity;
				}
				else if (i == operatorLength - 1 && _hasLastSymbol)
				{
					// A last symbol has no operand beside it, so its band starts at the symbol's
					// own top.
					top = _operatorPartsTopLeft[i].Y;
				}
				else 
				{
					top = _operandsTopLeft[i * 2].Y;
				}

				if (i == operatorLength - 1)
				{
					down = double.PositiveInfinity;
				}
				else if(i == operatorLength - 2 && _hasLastSymbol)
				{
					down = _operatorPartsTopLeft[i + 1].Y;
				}
               else
				{
					down = _operandsTopLeft[(i + 1) * 2].Y;
				}


				if (hitPoint.Y >= top && hitPoint.Y <= down)
				{
					index = i;
					break;
				}
			}

		    // Check node after the operator
		    // It might be the pair one only if `min` or `max` is last operator.
		    var checkedIndex = index * 2 + 1;
		    if (index == operatorLength - 1 && _hasLastSymbol)
		    {
				// But normally this is the last not pair operand
			    checkedIndex = index * 2;
		    }
		    // Y >= 0 in the operand's coordinates means the point is at or below that operand's
		    // top, so it is passed on in the operand's own coordinates.
		    var node = _nodeChildren[checkedIndex];
		    transform = TransformToDescendant(node).Transform(hitPoint);
		    if (transform.Y >= 0)
			    return node.GetNodeAtPoint(transform);
		    
		    
			// Check previous node
		    if (index != operatorLength - 1 || !_hasLastSymbol)
		    {
			    // Then this is not a last operator without operand after. 
			    // But there is no pair operand only for the last operator.
			    var previousNodeIndex = index * 2;
			    // The operand beside the operator takes the point when X is at or right of its
			    // left edge; otherwise the point lies on the operator symbol.
			    node = _nodeChildren[previousNodeIndex];
			    transform = TransformToDescendant(node).Transform(hitPoint);
			    if (transform.X >= 0)
			    {
				    // Means we are on the right side of the previous node
				    return node.GetNodeAtPoint(transform);
			    }
		    }

		    // A point on an operator symbol reports Direction.Down with the band index, which is
		    // also the operator index.
		    return new VisualMathNodeHitTestResult(this, Direction.Down, index, hitPoint);

		}
		/// <summary>
		/// Hides or shows all operator symbols and the fence together; the editor uses this to swap
		/// in its own copies.
		/// </summary>
		public void SetVisibilityOfOperatorSymbol(Visibility visibility)
		{
			int operatorPartsLength = _operatorParts.Length;
			for (int i = 0; i < operatorPartsLength; i++)
			{
				_operatorParts[i].Visibility = visibility;
			}
			_operatorRightMinorPart.Visibility = visibility;

		}

		/// <summary>
		/// Navigation steps through the operator symbols, not the operands.
		/// </summary>
		public override IVisualMathNode[] NavigatableParts
		{
			get
			{
				IVisualMathNode[] nodes = _operatorParts;
				return nodes;
			}
		}
	}
}
