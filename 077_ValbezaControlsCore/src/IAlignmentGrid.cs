/*
 * Describes an alignment grid laid over a settable rectangular area with a settable cell size.
 * Callers snap points to the nearest intersection or to intersections in a given direction, and
 * convert points between device-independent pixels and grid coordinates. Implementations are
 * disposable.
 */
#region Using directives

using System;
using System.Windows;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IAlignmentGrid : IDisposable
    {
        Point GetNextIntersection(Point startPoint, Direction direction);

        Point GetNearestIntersectionInDirection(Point startPoint, Direction direction);

        Point GetNearestIntersectionPoint(Point startPoint);

        Rect GridArea { get; set; }

        /// <summary>
        /// The restriction value and any directions passed to be ignored adjust how this lookup
        /// snaps, and the returned point is not limited to GridArea.
        /// </summary>
        Point GetNearestIntersectionPointDisregardingBounds(Point startPoint, GridRestriction restriction,
            params Direction[] directionsToIgnore);

        Size GridCellSize { get; set; }

        Point ConvertDipsToGridCoordinates(Point dipCoordinates);

        Point ConvertGridCoordinatesToDips(Point value);
    }
}
