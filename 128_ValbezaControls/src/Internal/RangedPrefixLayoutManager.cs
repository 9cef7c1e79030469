using System;
using System.Windows;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Implements layout behavior for a node with an operator symbol between an upper and a lower 
    /// range bound, followed by a principal operand.
    /// </summary>
    /// <summary>
    /// The operands of a sum or product, in the order of its children and layout items.
    /// </summary>
    public enum OperandIndex
    {
        LowerRangeBound,
        UpperRangeBound,
        PrincipalOperand
    }

    /// <summary>
    /// The operands' indexes, as the sum or product node reads them.
    /// </summary>
    internal static class _RangedPrefixLayout
    {
        public const int LowerRangeBound = (int)OperandIndex.LowerRangeBound;
        public const int UpperRangeBound = (int)OperandIndex.UpperRangeBound;
        public const int PrincipalOperand = (int)OperandIndex.PrincipalOperand;
    }

    public class RangedPrefixLayoutManager : VisualLayoutManager
    {
        private const double PRINCIPAL_LEFT_PADDING = 2.0;
        private const double RANGEBOUND_VERTICAL_PADDING = 1.0;
        private const double RANGEBOUND_HORIZONTAL_PADDING = 3.0;

        /// <summary>
        /// Initializes a new instance of the RangedPrefixLayoutManager class.
        /// </summary>
        /// <param name="childItems">An array of three child items that require layout.
        /// </param>
        /// <param name="operatorPartItems">An array of a single operator item that requires layout.</param>
        public RangedPrefixLayoutManager(LayoutItem[] childItems, LayoutItem[] operatorPartItems)
            : base(childItems, operatorPartItems)
        {
            // The child and part counts must match the summation descriptor, so every index used
            // below exists.
            var nodeProperties = DefaultDescriptorTable.Default["SUMMATION"];
            if (_childItems.Length != nodeProperties.ChildCount)
                throw new System.ArgumentException("wrong number of child sizes", "childItems");
            if (_operatorPartItems.Length != nodeProperties.NavigablePartCount)
                throw new System.ArgumentException("wrong number of operator part sizes", "operatorPartItems");
        }

        /// <summary>
        /// Gets the bounds of the operand below the summation symbol.
        /// </summary>
        public Rect LowerRangeBoundRect
        {
            get { return _childItems[0].Rect; }
        }

        /// <summary>
        /// Gets the bounds of the operand above the summation symbol.
        /// </summary>
        public Rect UpperRangeBoundRect
        {
            get { return _childItems[1].Rect; }
        }

        /// <summary>
        /// Gets the bounds of the displayed operand, to the right of the summation symbol.
        /// </summary>
        public Rect PrincipalOperandRect
        {
            get { return _childItems[2].Rect; }
        }

        /// <summary>
        /// Gets the bounds of the prefix symbol.
        /// </summary>
        public Rect OperatorSymbolRect
        {
            get { return _operatorPartItems[0].Rect; }
        }


        /// <summary>
        /// Sets the child item locations in the layout rectangle.
        /// </summary>
        public override void Arrange()
        {
            // The upper bound's top is placed so the operand baseline and the symbol baseline line
            // up, leaving room for the upper bound and padding above the symbol.
            double childPlacementOffset = (ChildItems[(int)OperandIndex.PrincipalOperand].TextBaselineOffset
                - _operatorPartItems[0].TextBaselineOffset
                - RANGEBOUND_VERTICAL_PADDING
                - UpperRangeBoundRect.Height);

            // When the operand is shorter than the upper bound plus padding, the top stays at 0
            // and the operand is moved down instead.
            if (childPlacementOffset < 0)
            {
                childPlacementOffset = 0;
            }

            var childOrigin = new Point(0, childPlacementOffset);
            var operatorOrigin = new Point(0, childPlacementOffset + UpperRangeBoundRect.Height + RANGEBOUND_VERTICAL_PADDING);
            // The stack from top to bottom is upper bound, padding, symbol, padding, lower bound.
            var lowerBoundOrigin = new Point(0, operatorOrigin.Y + OperatorSymbolRect.Height + RANGEBOUND_VERTICAL_PADDING);

            // choose larger of two items, and provide horizontal padding and centering
            Double extendedWidth = Math.Max(UpperRangeBoundRect.Width, LowerRangeBoundRect.Width);
            Double totalWidth;
            // A bound wider than the symbol sets the column width with 3 units of padding on each
            // side; for example, a 20-wide bound gives a width of 26. Otherwise, a 10-wide symbol
            // gives 12.
            if (extendedWidth > OperatorSymbolRect.Width)
            {
                totalWidth = extendedWidth + 2 * RANGEBOUND_HORIZONTAL_PADDING;
            }
            else
            {
                totalWidth = OperatorSymbolRect.Width + PRINCIPAL_LEFT_PADDING;
            }
            // The upper bound, symbol and lower bound are each centered in the shared column
            // width.
            childOrigin.X = (totalWidth - UpperRangeBoundRect.Width) / 2.0;
            operatorOrigin.X = (totalWidth - OperatorSymbolRect.Width) / 2.0;
            lowerBoundOrigin.X = (totalWidth - LowerRangeBoundRect.Width) / 2.0;
            _childItems[0].Rect.Location = lowerBoundOrigin;
            _operatorPartItems[0].Rect.Location = operatorOrigin;
            _childItems[1].Rect.Location = childOrigin;

            // place the principal operand to the right, aligned on the symbol's baseline
            double rightOriginX = totalWidth;
            // The operand starts where the column ends and is moved vertically so its baseline
            // matches the symbol's baseline.
            double rightOriginY = OperatorSymbolRect.Top + _operatorPartItems[0].TextBaselineOffset - _childItems[2].TextBaselineOffset;
            var ch3Location = new Point(rightOriginX, rightOriginY);
            _childItems[2].Rect.Location = ch3Location;
            _baseline = OperatorSymbolRect.Top + _operatorPartItems[0].TextBaselineOffset;
        }

        /// <summary>
        /// Determines which child is closest to a given point and the special case of which side the child is being hit on.
        /// Used to determine mouse hits against the control for popup menus and tooltips.
        /// </summary>
        /// <param name="hitPoint">The point that detects a child location.</param>
        /// <param name="childType">Set to the type of child that is hit.</param>
        /// <param name="childIndex">Set to the child index of the child that is hit.</param>
        /// <param name="childSideHit">Set to the side of the child that is hit.</param>
        /// <remarks>
        /// If two children overlap the hit point, then the child that comes first in the list of children order is used.
        /// </remarks>
        public override void FindClosestChild(Point hitPoint, out LayoutChildType childType, out int childIndex,
                                              out Direction childSideHit)
        {
            // Direct hits are checked first, children before the symbol, so where items overlap
            // the lower index wins.
            for (int index = 0; index < _childItems.Length; ++index)
            {
                if (_childItems[index].Rect.Contains(hitPoint))
                {
                    childType = LayoutChildType.Child;
                    childIndex = index;
                    childSideHit = Direction.None;
                    return;
                }
            }

            for (int index = 0; index < _operatorPartItems.Length; ++index)
            {
                if (_operatorPartItems[index].Rect.Contains(hitPoint))
                {
                    childType = LayoutChildType.OperatorPart;
                    childIndex = index;
                    childSideHit = Direction.None;
                    return;
                }
            }

            // a hit left of the bounding rectangle (or left of the symbol, between the bounds) is a backspace
            var boundingRect = new Rect(new Point(0, 0), DesiredSize);
            // Both the area outside the layout on the left and the area left of the symbol between
            // the two bounds count as before the symbol.
            if (hitPoint.X < boundingRect.Left || (hitPoint.X < OperatorSymbolRect.Left && hitPoint.Y > UpperRangeBoundRect.Bottom && hitPoint.Y < LowerRangeBoundRect.Top))
            {
                childType = LayoutChildType.OperatorPart;
                childIndex = 0;
                childSideHit = Direction.Backward;
                return;
            }

            // a hit left of the upper bound is a side hit
            if (hitPoint.X < UpperRangeBoundRect.Left)
            {
                // Y bounds are inclusive here, unlike the strict tests between the bounds further
                // down.
                if (hitPoint.Y >= UpperRangeBoundRect.Top && hitPoint.Y <= UpperRangeBoundRect.Bottom)
                {
                    childType = LayoutChildType.Child;
                    childIndex = 1;
                    childSideHit = Direction.Backward;
                    return;
                }
            }

            // a hit left of the lower bound is a side hit
            if (hitPoint.X < LowerRangeBoundRect.Left)
            {
                if (hitPoint.Y >= LowerRangeBoundRect.Top && hitPoint.Y <= LowerRangeBoundRect.Bottom)
                {
                    childType = LayoutChildType.Child;
                    childIndex = 0;
                    childSideHit = Direction.Backward;
                    return;
                }
            }

            // a hit above the upper bound is an up side hit
            if (hitPoint.Y < UpperRangeBoundRect.Top)
            {
                if (hitPoint.X >= UpperRangeBoundRect.Left && hitPoint.X <= UpperRangeBoundRect.Right)
                {
                    childType = LayoutChildType.Child;
                    childIndex = 1;
                    childSideHit = Direction.Up;
                    return;
                }
            }

            // a hit below the lower bound is a down side of the lower range bound
            if (hitPoint.Y > LowerRangeBoundRect.Bottom)
            {
                if (hitPoint.X >= LowerRangeBoundRect.Left && hitPoint.X <= LowerRangeBoundRect.Right)
                {
                    childType = LayoutChildType.Child;
                    childIndex = 0;
                    childSideHit = Direction.Down;
                    return;
                }
            }

            // if we're right of the op symbol, but left of the principal operand, and between the bounds: principal operand backward
            if (hitPoint.X > OperatorSymbolRect.Right && hitPoint.X <= PrincipalOperandRect.Left && hitPoint.Y > UpperRangeBoundRect.Bottom && hitPoint.Y < LowerRangeBoundRect.Top)
            {
                childType = LayoutChildType.Child;
                childIndex = 2;
                childSideHit = Direction.Backward;
                return;
            }

            // if we're to the right of the principal and between the bounds: principal operand forward
            if (hitPoint.X > PrincipalOperandRect.Right && hitPoint.Y > UpperRangeBoundRect.Bottom && hitPoint.Y < LowerRangeBoundRect.Top)
            {
                childType = LayoutChildType.Child;
                childIndex = 2;
                childSideHit = Direction.Forward;
                return;
            }

            // otherwise, return the side of the principal operand closest to the hit.
            childType = LayoutChildType.Child;
            // Points that match no other case are mapped to the nearest side of the principal
            // operand, checked in the order horizontal, then above, then below.
            childIndex = (int)OperandIndex.PrincipalOperand;
            if (hitPoint.X < PrincipalOperandRect.Left)
            {
                childSideHit = Direction.Backward;
                return;
            }
            if (hitPoint.X > PrincipalOperandRect.Right)
            {
                childSideHit = Direction.Forward;
                return;
            }
            if (hitPoint.Y < PrincipalOperandRect.Top)
            {
                childSideHit = Direction.Up;
                return;
            }

            // A point inside the operand's horizontal and vertical range was already caught as a
            // direct hit, so here it is below the operand, or on an edge.
            childSideHit = Direction.Down;
            return;
        }
    }
}
