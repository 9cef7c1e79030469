/*
 * Computes a box around a whiteboard's insertion point that reaches one grid cell out on each
 * side.
 */
#nullable enable

using System.Windows;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Core;
using Point = System.Windows.Point;


namespace Valbeza.Controls.Core.Whiteboard
{
    public static class WhiteboardControlExtensions
    {
        // insertion point rect
        public static Rect GetInsertionPointRect(this IWhiteboardControl whiteboard)
        {
            if (whiteboard == null)
            {
                return Rect.Empty;
            }

            Point insertionPoint = whiteboard.InsertionPoint;
            Size gridCellSize = whiteboard.GridCellSize;
            // For example, insertion point (100,50) with 20x10 cells gives a rect from (80,40) to
            // (120,60), twice the cell size in each direction.
            return new Rect(new Point(insertionPoint.X - gridCellSize.Width, insertionPoint.Y - gridCellSize.Height), new Point(insertionPoint.X + gridCellSize.Width, insertionPoint.Y + gridCellSize.Height));
        }
    }
}
