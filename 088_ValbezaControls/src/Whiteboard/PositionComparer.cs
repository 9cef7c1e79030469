using System.Collections.Generic;
using System.Windows;

#nullable enable

namespace Valbeza.Controls.Whiteboard;

#region class PositionComparer

/// <summary>
/// Sorter for points which allows for sorting top to bottom, then left to right.  Points
/// are assumed to represent the upper left corner of the object they represent.  Because of that,
/// if point A is higher and further left than point B, A&lt;B.
/// </summary>
public class PositionComparer : IComparer<Point>
{
    public int Compare(Point positionOne, Point positionTwo)
    {
        // Y is compared first, so any higher point sorts earlier whatever its X.
        var compare = DoubleComparer.DefaultDoubleComparer.Compare(positionOne.Y, positionTwo.Y);

        // Objects are not equal if:
        // * y values are equal and left corners don't line up
        if (compare == 0)
        {
            compare = DoubleComparer.DefaultDoubleComparer.Compare(positionOne.X, positionTwo.X);
        }

        // Return -1 if equal.
        // We don't want to allow any objects at the same location in the sorted
        // collection.  Since Add(collection...) adds in sorted order, if objects
        // have the same location and we return 0, objects with the same location will
        // put after previously add objects so the collection index 0 will point
        // to the object most recently added.
        if (compare == 0)
        {
            // Never returning 0 breaks the rule that a comparer is symmetric; equal points may
            // sort either way.
            compare = -1;
        }

        return compare;
    }
}

#endregion
