#region Using directives

using System.Collections.Generic;
using System.Windows;

#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Represents an alignment grid which supports restricted areas of some type.
    /// </summary>
    public interface IRestrictedAreaAlignmentGrid : IAlignmentGrid
    {
        /// <summary>
        /// This supports having specific widgets with overrideable restrictions, which should not be used
        /// for the default case. A restricted region is defined by a pair of highlow values (where high is min, low is max) per object.
        /// So there is a high restricted time and a low restricted time.
        /// </summary>
        Dictionary<object, Pair<double, double>> RestrictedAreas { get; }

        /// <summary>
        /// A restricted region is defined by a pair of highlow values (where high is min, low is max) per object.
        /// So there is a high restricted time and a low restricted time.
        /// </summary>
        Dictionary<object, Pair<double, double>> ProtectedAreas { get; }

        /// <summary>
        /// True when the point falls inside a restricted area.
        /// </summary>
        bool IsWithinRestrictedArea(Point point);

        /// <summary>
        /// These variants snap as the base grid does but pass through restricted areas.
        /// </summary>
        Point GetNextIntersectionIgnoringRestrictedAreas(Point startPoint, Direction direction);

        Point GetNearestIntersectionInDirectionIgnoringRestrictedAreas(Point startPoint, Direction direction);

        /// <summary>
        /// Nearest insertion point, with restricted areas not taken into account.
        /// </summary>
        Point GetNearestInsertionPointIgnoringRestrictedAreas(Point startPoint);
    }
}
