using System;
using System.Windows;
using Valbeza.EquationEditor.Tree;


namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Implements layout behavior for a multichild MathNode with a limit symbol, 
    /// child items placed around an arrow under the symbol, and an expression following it.
    /// </summary>
    internal class LimitLayoutManager : VisualLayoutManager
    {
        /// <summary>
        /// Initializes a new instance of the LimitLayoutManager class.
        /// </summary>
        /// <param name="childItems">An array of child items that require layout. The first child is left of the arrow
        /// under the operator symbol, the second is right of the arrow, the third follows it, and the fourth is the
        /// expression to the right of the operator symbol.</param>
        /// <param name="operatorPartItems">An array of operator items that require layout.
        /// There should be two operator items, for the limit symbol and the arrow.</param>
        public LimitLayoutManager(LayoutItem[] childItems, LayoutItem[] operatorPartItems)
            : base(childItems, operatorPartItems) 
        {
        }

        /// <summary>
        /// Gets the bounds of the limit variable.
        /// </summary>
        public Rect LimitVariableRect
        {
            get { return _childItems[0].Rect; }
        }

        /// <summary>
        /// Gets the bound of the limit expression.
        /// </summary>
        public Rect LimitVariableExpressionRect
        {
            get { return _childItems[1].Rect; }
        }

        /// <summary>
        /// Gets the bounds of the material relating the method of approach.
        /// </summary>
        public Rect LimitSideRect
        {
            get { return _childItems[2].Rect; }
        }

        /// <summary>
        /// Gets the bounds of the expression under the limit operator.
        /// </summary>
        public Rect LimitExpressionRect
        {
            get { return _childItems[3].Rect; }
        }

        /// <summary>
        /// Gets the bounds of the limit symbol.
        /// </summary>
        public Rect LimitSymbolRect
        {
            get { return _operatorPartItems[0].Rect; }
        }

        /// <summary>
        /// Gets the bounds of the arrow under the limit symbol.
        /// </summary>
        public Rect LimitArrowRect
        {
            get { return _operatorPartItems[1].Rect; }
        }

        /// <summary>
        /// Sets the child item locations in the layout rectangle.
        /// </summary>
        public override void Arrange()
        {
            var limitSymbolOrigin = new Point(0, 0);
            // The arrow is centered under the limit symbol; for a 20-wide symbol and a 10-wide
            // arrow it starts at X = 5, directly below the symbol.
            var limitArrowOrigin = new Point(limitSymbolOrigin.X + (LimitSymbolRect.Width - LimitArrowRect.Width) / 2,
                                             limitSymbolOrigin.Y + LimitSymbolRect.Height);
            // The variable ends where the arrow begins, so a variable wider than the arrow's left
            // inset gives a negative X here.
            var limitVariableOrigin = new Point(limitArrowOrigin.X - LimitVariableRect.Width, limitArrowOrigin.Y);
            var nextToArrowExpressionOrigin = new Point(limitArrowOrigin.X + LimitArrowRect.Width, limitArrowOrigin.Y);
            // The side material sits right after the approached value and is raised by half its
            // height, so a 6-high side item starts 3 above the arrow row.
            var limitSideOrigin = new Point(nextToArrowExpressionOrigin.X + LimitVariableExpressionRect.Width,
                                            nextToArrowExpressionOrigin.Y - LimitSideRect.Height / 2.0);
            // Lines up the expression's baseline with the limit symbol's baseline; a taller
            // expression gives a negative Y.
            var offsetUnderSymbol = _operatorPartItems[0].TextBaselineOffset - _childItems[3].TextBaselineOffset;
            var limitExpressionOrigin = new Point(limitSideOrigin.X + LimitSideRect.Width, offsetUnderSymbol);

            // Moves every part right by the same amount so the variable starts at X = 0 and the
            // parts keep their relative positions.
            if (limitVariableOrigin.X < 0) // adjust to allow for limit variable
            {
                double shift = -limitVariableOrigin.X;
                limitSymbolOrigin.X += shift;
                limitArrowOrigin.X += shift;
                limitVariableOrigin.X += shift;
                nextToArrowExpressionOrigin.X += shift;
                limitSideOrigin.X += shift;
                limitExpressionOrigin.X += shift;
            }


            // Moves every part down so the highest of the expression and the side material starts
            // at Y = 0; all six origins must shift together or the alignment breaks.
            if (limitExpressionOrigin.Y < 0 || limitSideOrigin.Y < 0)  // adjust to allow for limit side
            {
                double shift = -Math.Min(limitExpressionOrigin.Y, limitSideOrigin.Y);
                limitSymbolOrigin.Y += shift;
                limitArrowOrigin.Y += shift;
                limitVariableOrigin.Y += shift;
                nextToArrowExpressionOrigin.Y += shift;
                limitSideOrigin.Y += shift;
                limitExpressionOrigin.Y += shift;
            }

            // Locations are written to the arrays directly because LayoutItem is a struct, and the
            // Rect getters return copies.
            _operatorPartItems[0].Rect.Location = limitSymbolOrigin;
            _operatorPartItems[1].Rect.Location = limitArrowOrigin;
            _childItems[0].Rect.Location = limitVariableOrigin;
            _childItems[1].Rect.Location = nextToArrowExpressionOrigin;
            _childItems[2].Rect.Location = limitSideOrigin;
            _childItems[3].Rect.Location = limitExpressionOrigin;

            // The node baseline is the expression's baseline, now measured after both shifts.
            _baseline = LimitExpressionRect.Y + _childItems[3].TextBaselineOffset;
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
            // Direct hits are checked first, children before operator parts, so where items
            // overlap the lower index wins.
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

            // Hits left of the layout go to the front of the limit symbol.
            if (hitPoint.X < 0)
            {
                childType = LayoutChildType.OperatorPart;
                childIndex = 0;
                childSideHit = Direction.Backward;
                return;
            }

            // Hits past the right end of the expression go to its forward side.
            if (hitPoint.X > LimitExpressionRect.Right)
            {
                childType = LayoutChildType.Child;
                childIndex = 3;
                childSideHit = Direction.Forward;
                return;
            }
            // Within 5 units of the left edge and above the variable, the hit counts as before the
            // symbol, but only when the variable pushed the symbol more than 5 units right.
            if (hitPoint.X < 5)  // hit the left edge
            {
                if (LimitSymbolRect.Left > 5)  // reasonable left margin, with space for a limit variable
                {
                    if (hitPoint.Y < LimitVariableRect.Top)
                    {
                        childType = LayoutChildType.OperatorPart;
                        childIndex = 0;
                        childSideHit = Direction.Backward;
                        return;
                    }
                }
            }

            // Above the symbol and left of the expression, the hit counts as above the symbol.
            if (hitPoint.Y < LimitSymbolRect.Top)
            {
                if (hitPoint.X < LimitExpressionRect.Left)
                {
                    childType = LayoutChildType.OperatorPart;
                    childIndex = 0;  // limit symbol
                    childSideHit = Direction.Up;
                    return;
                }
            }

            // see if the mouse is above or below any of the children.
            for (int index = 0; index < _childItems.Length; index++)
            {
                // Only strict horizontal overlap counts, so a point exactly on a child's left or
                // right edge falls through to later checks.
                if (hitPoint.Y < _childItems[index].Rect.Top && IsBetween(hitPoint.X, _childItems[index].Rect.Left, _childItems[index].Rect.Right))
                {
                    childType = LayoutChildType.Child;
                    childIndex = index;
                    childSideHit = Direction.Up;
                    return;
                }

                if (hitPoint.Y > _childItems[index].Rect.Bottom && IsBetween(hitPoint.X, _childItems[index].Rect.Left, _childItems[index].Rect.Right))
                {
                    childType = LayoutChildType.Child;
                    childIndex = index;
                    childSideHit = Direction.Down;
                    return;
                }
            }


            // Any point that matches nothing else is treated as below the limit symbol.
            childType = LayoutChildType.OperatorPart;
            childIndex = 0;
            childSideHit = Direction.Down;
        }

        bool IsBetween(double given, double left, double right)
        {
            // Both bounds are excluded.
            return left < given && given < right;
        }
    }
}
