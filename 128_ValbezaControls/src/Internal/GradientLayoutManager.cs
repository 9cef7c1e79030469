/*
 * Lays out a gradient node with three parts and aligns their text baselines. The gradient symbol
 * sits at the origin, the variable list sits under its right half, and the function operand goes
 * to the right. Arrange sets the three rectangles and the node baseline. FindClosestChild then
 * reads those rectangles to map a click to the symbol, the list or the function, with a side hint.
 */
using System.Windows;
using System.Diagnostics.CodeAnalysis;

using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.Internal {
	[SuppressMessage("Naming", "CA1724:ConflictsWithFrameworkNamespace",
      MessageId="Valbeza.Controls.Internal", Justification="The framework types are all under WindowsBase")]
  class GradientLayoutManager: VisualLayoutManager {
		const int
			VariableListOperandIndex = 0,
			FunctionOperandIndex = 1,
			OperatorIndex = 0;
		const double VariableListHorizontalPadding = 3;		//  a constant per MathType.

		public GradientLayoutManager(LayoutItem[] childItems, LayoutItem[] operatorPartItems):
		base(childItems, operatorPartItems) {
			MathNodeDescriptor gdescriptor = DefaultDescriptorTable.Default["GRADIENT"];
			// The item arrays must match the GRADIENT descriptor's child and navigable-part
			// counts, because the fixed indices above assume two children and one operator part.
			DebugTools.DevAssert(_childItems.Length == gdescriptor.ChildCount);
			DebugTools.DevAssert(_operatorPartItems.Length == gdescriptor.NavigablePartCount);
		}

		public Rect VariableListRect {get {return _childItems[VariableListOperandIndex].Rect;}}

		public Rect FunctionRect {get {return _childItems[FunctionOperandIndex].Rect;}}

		public Rect GradientSymbolRect {get {return _operatorPartItems[OperatorIndex].Rect;}}

		public override void Arrange() {
			Point gradientForward = new Point(0, 0);
			// The variable list starts at the symbol's right edge and half its height down, like a
			// subscript.
			Point gradientBackward = new Point(GradientSymbolRect.Width, gradientForward.Y + GradientSymbolRect.Height/2);
			double gradientBaseline = _operatorPartItems[OperatorIndex].TextBaselineOffset;
			double operand2TextOffset = _childItems[FunctionOperandIndex].TextBaselineOffset;
			double diff = gradientBaseline - operand2TextOffset;
			// Example: a symbol baseline of 10 and a function baseline of 14 give diff -4. The
			// symbol and list then move down 4, and the function stays at Y 0, so both baselines
			// land at 14. With 12 and 8, diff 4 places the function at Y 4 instead.
			if(diff < 0) {
				//  subtracting a negative number increases the Y of both points
				gradientForward.Y -= diff;
				gradientBackward.Y -= diff;
				diff = 0;
			}
			Point fnPoint = new Point(
				gradientBackward.X + VariableListRect.Width + VariableListHorizontalPadding, diff);
			_childItems[VariableListOperandIndex].Rect.Location = gradientBackward;
			_operatorPartItems[OperatorIndex].Rect.Location = gradientForward;
			_childItems[FunctionOperandIndex].Rect.Location = fnPoint;
			// Computed after the symbol has been moved, so the node baseline follows the shifted
			// symbol.
			_baseline = GradientSymbolRect.Top + _operatorPartItems[OperatorIndex].TextBaselineOffset;
		}

		static Direction FindClosestChildDirection(Point hitPoint, Rect rect) {
			Direction res;
			// A point left of the rectangle wins first. Otherwise a point inside counts as
			// Contains, and any other point is split by whether it lies above the top edge.
			if(hitPoint.X < rect.Left) {
				res = Direction.Left;
			} else if(rect.Contains(hitPoint)) {
				res = Direction.Contains;
			} else {
				res = hitPoint.Y < rect.Top ? Direction.Top : Direction.Bottom;
			}
			return res;
		}

		public override void FindClosestChild(Point hitPoint, out LayoutChildType childType,
                                      out int childIndex, out Direction childSideHit) {
			// Bands are chosen by X only. Before the variable list means the symbol, before the
			// function means the list, and within the function means the function. Anything past
			// the function is reported as its right side.
			if(hitPoint.X < VariableListRect.Left) {
				childType = LayoutChildType.OperatorPart;
				childIndex = OperatorIndex;
				childSideHit = FindClosestChildDirection(hitPoint, GradientSymbolRect);
			} else if(hitPoint.X < FunctionRect.Left) {
				childType = LayoutChildType.Child;
				childIndex = VariableListOperandIndex;
				childSideHit = FindClosestChildDirection(hitPoint, VariableListRect);
			} else if(hitPoint.X < FunctionRect.Right) {
				childType = LayoutChildType.Child;
				childIndex = FunctionOperandIndex;
				childSideHit = FindClosestChildDirection(hitPoint, FunctionRect);
			} else {
				childType = LayoutChildType.Child;
				childIndex = FunctionOperandIndex;
				childSideHit = Direction.Right;
			}
		}
	}
}
