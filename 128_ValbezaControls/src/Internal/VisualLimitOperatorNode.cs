/*
 * Lays out a limit expression from four operands and two fixed symbols, "lim" and an arrow. The
 * operands live in an array sized by the LIMIT descriptor's child count and are mirrored into
 * Children after the two symbols, which the constructor adds first. Measuring passes every operand
 * and symbol size, with its text baseline, to a fresh LimitLayoutManager; arranging, the baseline
 * getters and hit testing all read that manager's rectangles, so a measure must come first.
 * VisualLimitSideNode shows the side marker chosen by its node info: a placeholder, a minus or a
 * plus.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Valbeza.EquationEditor.View;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor;

namespace Valbeza.Controls.Internal
{
	internal class VisualLimitOperatorNode : VisualMathNode
	{
		#region Constructors and destructors

		public VisualLimitOperatorNode()
		{
			_limitSymbol = new VisualSymbolNode("lim");
			_limitArrow = new VisualSymbolNode('→');
			Children.Add(_limitSymbol);
			Children.Add(_limitArrow);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Only the side operand (index 2) gets a script-scaled font size; the other children keep
		/// the format they were given.
		/// </summary>
		public override void ModifyChildMathFormat(int childIndex, MathFormatValues childMathFormat)
		{
			if (childIndex == LimitSideOperandIndex)
			{
				// Subscript font size stuff
				childMathFormat.FontSize = FontManager.GetScaledFontSize(
					MathFormat, FontConstants.ScriptFontSizeRatio);
			}
		}

		#endregion

		#region Properties and events

		public override IVisualMathNode this[int index]
		{
			get { return _nodeChildren[index]; }
			set
			{
				// A negative index fails on the array access below instead.
				if (index >= _nodeChildren.Length)
				{
					throw new InvalidOperationException(
						string.Format("Index cannot be greater than {0} when adding child nodes " +
						              "to a limit operator.", _nodeChildren.Length - 1));
				}

				var child = (VisualMathNode)value;
				_nodeChildren[index] = child;

				// The two symbols hold Children[0] and Children[1], so operand i goes to
				// Children[i + 2]; for example, operand 0 goes to Children[2]. When that slot does
				// not exist yet the child is appended, so operands have to be set in increasing
				// index order for the slots to line up.
				if (Children.Count > (index + OperatorPartCount))
					Children[index + OperatorPartCount] = child;
				else
					Children.Add(child);

				if (child != null)
				{
					if (index == LimitSideOperandIndex)
					{
						var side = (VisualLimitSideNode) child;
						DebugTools.DevAssert(side.MathFormat.FontSize ==
						          VisualMathNode.FontManager.GetScaledFontSize(this.MathFormat,
						              FontConstants.ScriptFontSizeRatio));
						// A placeholder side is shown only while active; VisualLimitSideNode
						// implements this by binding its opacity.
						if (side.IsPlaceholder)
						{
							child.ShowOperatorOnlyWhenActive = true;
						}
					}
				}
			}
		}

		public override IVisualMathNode[] NavigatableParts
		{
			get { return new IVisualMathNode[] {this.LimitSymbol, this.LimitArrow}; }
		}

		public VisualSymbolNode LimitSymbol
		{
			get { return _limitSymbol; }
		}

		public VisualSymbolNode LimitArrow
		{
			get { return _limitArrow; }
		}

		public VisualMathNode[] NodeChildren
		{
			get { return _nodeChildren; }
		}

		/// <summary>
		/// Operand 3 is not yielded here.
		/// </summary>
		public override IEnumerable<UIElement> CoreElements
		{
			get
			{
				// This is the left-to-right order of the symbols that make up the operator
				yield return (UIElement)this[0];
				yield return _limitSymbol;
				yield return _limitArrow;
				yield return (UIElement)this[1];
				yield return (UIElement)this[2];
			}
		}
		
		public Point LimitSymbolTopLeft
		{
			get { return _layout.LimitSymbolRect.TopLeft; }
		}

		public Point LimitArrowTopLeft
		{
			get { return _layout.LimitArrowRect.TopLeft; }
		}

		/// <summary>
		/// All four operands must be set before this runs, because each one is measured and read. A
		/// new layout manager is built on every measure, replacing the previous one.
		/// </summary>
		protected override Size MeasureStaticLayout(Size availableSize)
		{
			foreach (var child in _nodeChildren)
				child.Measure(availableSize);
			LimitSymbol.Measure(availableSize);
			LimitArrow.Measure(availableSize);

			var limits = new[]
			             	{
			             		new LayoutItem(_nodeChildren[0].DesiredSize, _nodeChildren[0].TextBaselineY),
			             		new LayoutItem(_nodeChildren[1].DesiredSize, _nodeChildren[1].TextBaselineY),
			             		new LayoutItem(_nodeChildren[2].DesiredSize, _nodeChildren[2].TextBaselineY),
			             		new LayoutItem(_nodeChildren[3].DesiredSize, _nodeChildren[3].TextBaselineY)
			             	};

			var symbols = new[]
			              	{
			              		new LayoutItem(_limitSymbol.DesiredSize, _limitSymbol.TextBaselineY), 
			              		new LayoutItem(_limitArrow.DesiredSize, _limitArrow.TextBaselineY)
			              	};

			_layout = new LimitLayoutManager(limits, symbols);
			_layout.Arrange();
			return _layout.DesiredSize;
		}

		/// <summary>
		/// Uses the rectangles from the last measure: operands 0 to 3 map to the variable, variable
		/// expression, side and expression rectangles, matching the index constants.
		/// </summary>
		protected override Size ArrangeStaticLayout(Size finalSize)
		{
			_nodeChildren[0].ArrangeMathNode(_layout.LimitVariableRect);
			_nodeChildren[1].ArrangeMathNode(_layout.LimitVariableExpressionRect);
			_nodeChildren[2].ArrangeMathNode(_layout.LimitSideRect);
			_nodeChildren[3].ArrangeMathNode(_layout.LimitExpressionRect);

			LimitSymbol.ArrangeMathNode(_layout.LimitSymbolRect);
			LimitArrow.ArrangeMathNode(_layout.LimitArrowRect);

			return DesiredSize;
		}

		public override double TextBaselineY
		{
			get
			{
				// Before the first measure there is no layout, so zero is reported.
				if (_layout == null)
					return 0;

				return _layout.TextBaselineOffset;
			}
		}

		public override double EffectiveBaselineY
		{
			get
			{
				if (_layout == null)
					return 0;
				
				// The effective baseline sits at the bottom of the whole operator.
				return DesiredSize.Height;
			}
		}

		public override double EffectiveScriptBaselineY
		{
			get
			{
				// Taken from the limit expression operand (index 3).
				return _nodeChildren[3].EffectiveScriptBaselineY;
			}
		}

		internal override HitTestResult GetNodeAtPoint(Point hitPoint)
		{
			LayoutChildType type;
			int index;
			Direction adjacentChildDirection;

			// Requires a prior measure, since the layout manager decides which part is closest.
			_layout.FindClosestChild(hitPoint, out type, out index, out adjacentChildDirection);

			if (type == LayoutChildType.TRAILING_OR_LEADING_OPERATOR)
			{
				// Either the first or second character in the operator closest to the hit
				// point. Selection is handled on the node level
				var direction = (adjacentChildDirection == Direction.Leading)
				                	? Direction.Leading
				                	: Direction.Trailing;
				return new VisualMathNodeHitTestResult(
					this, direction, Direction.Trailing, hitPoint);
			}
			else
			{
				// Operand: get the direct descendant that contains this point
				var closestOperand = _nodeChildren[index];
				// The hit point is converted into the operand's coordinates before the search
				// descends into it.
				var transform = TransformToDescendant(closestOperand);
				var localPt = transform.Transform(hitPoint);
				return closestOperand.GetNodeAtPoint(localPt);
			}
		}

		#endregion

		#region Non-public methods and properties

		private readonly VisualSymbolNode _limitSymbol;
		private readonly VisualSymbolNode _limitArrow;

		/// <summary>
		/// Offset between an operand index and its slot in Children.
		/// </summary>
		private const int OperatorPartCount = 2; // The 'lim' and the arrow (they are virtual)
		private LimitLayoutManager _layout;

		private static readonly MathNodeDescriptor _limitDescriptor =
			DefaultDescriptorTable.Default["LIMIT"];

		private const int LimitVariableOperandIndex = 0;
		private const int LimitVariableExpressionOperandIndex = 1;
		private const int LimitSideOperandIndex = 2;
		private const int LimitExpressionOperandIndex = 3;

		private readonly VisualMathNode[] _nodeChildren = new VisualMathNode[_limitDescriptor.ChildCount];

		#endregion
	}

	internal class VisualLimitSideNode : VisualMathNode, IVisualLimitSideNode
	{
		#region Public overrides

		/// <summary>
		/// Each assignment rebuilds the visual child, and the value must be a LimitSideNodeInfo
		/// because of the cast.
		/// </summary>
		public override INodeInfo NodeInfo
		{
			get { return base.NodeInfo; }
			set
			{
				base.NodeInfo = value;
				CreateVisualChildren();
			}
		}

		#endregion

		#region Non-public properties and methods

		public VisualMathNode Child
		{
			get
			{
				// Returns null unless there is exactly one child.
				if (Children.Count == 1)
					return (VisualMathNode) Children[0];

				return null;
			}
		}

		public bool IsPlaceholder
		{
			get { return this.Child is IVisualPlaceholderNode; }
		}

		private void CreateVisualChildren()
		{
			Children.Clear();
			var info = (LimitSideNodeInfo) NodeInfo;

			VisualMathNode child = null;
			// Any other side value leaves the node without a child, so it measures to zero size
			// and reports zero baselines.
			switch (info.Value)
			{
				case LimitSideNodeInfo.LimitSide.Placeholder:
					child = new VisualPlaceholderNode();
					break;
				case LimitSideNodeInfo.LimitSide.Left:
					child = new VisualSymbolNode('-');
					break;
				case LimitSideNodeInfo.LimitSide.Right:
					child = new VisualSymbolNode('+');
					break;
			}

			if (child != null)
				Children.Add(child);
		}

		#endregion

		#region Mouse and keyboard input

		/// <summary>
		/// The whole side node is a single hit target, and hits always land on its trailing edge.
		/// </summary>
		internal override HitTestResult GetNodeAtPoint(Point hitPoint)
		{
			return new VisualMathNodeHitTestResult(
				this, Direction.Trailing, Direction.Trailing, hitPoint);
		}

		#endregion

		protected override void OnShowOperatorOnlyWhenActiveChanged(bool value)
		{
			if (value)
			{
				// The binding reads EquationControl.ActiveElementOpacityProperty as it is set on
				// this node itself.
				Binding binding = new Binding();
				binding.Source = this;
				binding.Path =
					new PropertyPath(EquationControl.ActiveElementOpacityProperty);
				SetBinding(OpacityProperty, binding);
			}
		}

		public override double EffectiveBaselineY
		{
			get
			{
				if (Child == null)
					return 0;
				else
					return Child.EffectiveBaselineY;
			}
		}

		public override double EffectiveScriptBaselineY
		{
			get
			{
				if (Child == null)
					return 0;
				else
					return Child.EffectiveScriptBaselineY;
			}
		}

		public override double TextBaselineY
		{
			get
			{
				if (Child == null)
					return 0;
				return Child.TextBaselineY;
			}
		}

		protected override Size MeasureStaticLayout(Size availableSize)
		{
			if (Children.Count != 1)
				return new Size(0, 0);

			Children[0].Measure(availableSize);
			return Children[0].DesiredSize;
		}

		protected override Size ArrangeStaticLayout(Size finalSize)
		{
			((VisualMathNode)Children[0]).ArrangeMathNode(new Rect(DesiredSize));
			return DesiredSize;
		}
	}
}
